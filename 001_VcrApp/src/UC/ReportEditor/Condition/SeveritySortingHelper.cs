/*
 * Orders distinct severity strings: values found in Constants.PreorderedSeverityValues come first,
 * in that array's order, and the rest follow sorted by AlphanumComparator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;
using VcrUtilsLib.Comparers;

namespace VcrApp.UC.ReportEditor.Condition
{
    public class SeveritySortingHelper
    {
        private static string[] preorderedValues = Constants.PreorderedSeverityValues;

        public static IEnumerable<string> Sort(IEnumerable<string> source)
        {
            // The HashSet drops duplicates, so each value appears once in the result.
            var ordered = new HashSet<string>(source);
            var result = new List<string>();
            var preorderedPresent = new List<string>();

            foreach (var x in preorderedValues)
            {
                if (ordered.Contains(x))
                {
                    preorderedPresent.Add(x);
                    result.Add(x);
                }
            }

            // The preordered values are removed only after the loop, so they are not sorted a
            // second time.
            preorderedPresent.ForEach(x => ordered.Remove(x));

            result.AddRange(ordered.OrderBy(x => x, AlphanumComparator.Instance));

            return result;
        }
    }
}
