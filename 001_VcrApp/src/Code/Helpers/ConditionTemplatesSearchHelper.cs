/*
 * Looks up condition templates in a list, either one template by section and description or all
 * templates in a section. Both comparisons go through StringsHelper's lowercase-equality helpers.
 */
namespace VcrApp.Code.Helpers
{
    using System.Collections.Generic;
    using System.Linq;
    using Entities.ReportEntities;
    using global::VcrUtilsLib.Helpers.Optimization;

    public class ConditionTemplatesSearchHelper
    {
        #region Last Action

        public static ConditionTemplate FindTemplate(List<ConditionTemplate> conditionTemplates, string section,
                                                     string description)
        {
            // Gives the first match in list order, or the default value when nothing matches; a
            // null list throws ArgumentNullException from FirstOrDefault.
            ConditionTemplate result = conditionTemplates.FirstOrDefault(
                x => (StringsHelper.AreEqualInLowCase(x.Section, section) &&
                      StringsHelper.AreEqualInLowCase(x.Description, description)));
            return result;
        }

        public static ConditionTemplate[] FindSection(List<ConditionTemplate> conditionTemplates, string section)
        {
            // The helper returns an expression tree, so it is compiled into a delegate before LINQ
            // to Objects can run it, and this happens on every call.
            var predicate =
                StringsHelper.AreEqualInLowCasePredicate<ConditionTemplate>(x => x.Section, section).Compile();
            // An empty array, not null, comes back when no template matches.
            var result = conditionTemplates.Where(predicate).ToArray();
            return result;
        }

        #endregion
    }
}
