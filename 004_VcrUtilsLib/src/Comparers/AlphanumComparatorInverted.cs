/*
 * Reverses AlphanumComparator by comparing the arguments in swapped order, which gives descending
 * natural order through the shared Instance.
 */
using System.Collections.Generic;

namespace VcrUtilsLib.Comparers
{
    public class AlphanumComparatorInverted : IComparer<string>
    {
        public static AlphanumComparatorInverted Instance = new AlphanumComparatorInverted();
        public int Compare(string s1, string s2)
        {
            AlphanumComparator.Instance.Compare(s1, s2);
            var result = AlphanumComparator.Instance.Compare(s2, s1);
            return result;
        }
    }
}
