/*
 * Bundles three settable string lists of severity, condition and description primitives; none is
 * created by default, so each starts null.
 */
using System.Collections.Generic;

namespace VcrApp.Windows
{
    public class ConditionEditorSourcesContainer
    {
        public List<string> SeverityPrimitives { get; set; }
        public List<string> ConditionPrimitives { get; set; }
        public List<string> DescriptionPrimitives { get; set; }
    }
}
