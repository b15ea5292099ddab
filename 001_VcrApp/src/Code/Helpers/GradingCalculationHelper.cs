/*
 * Scores damage from a condition text and a severity text looked up in the default grading table,
 * and turns a score back into a label and description from the grading map table. The map table is
 * read once into a static dictionary when an instance is built, so an instance must exist before
 * GetGradeInfo or GetGradeValue are used. Calculate opens a service context for each call, and its
 * two lookup helpers return null when a query fails.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Windows.Media;

using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Entities.ServiceEntities;

using VcrUtilsLib.Helpers.IO;
using VcrUtilsLib.Helpers.Optimization;
using VcrUtilsLib.LogsController;

namespace VcrApp.Code.Helpers
{
    public class GradingCalculationHelper
    {
        /// <summary>
        /// Keyed by the exact grading value, and shared by all instances. Each new instance reloads
        /// it, and ToDictionary throws if two rows share a grading.
        /// </summary>
        private static Dictionary<double, vcr__grading_map> _gradingMaps;
        private static GradingCalculationHelper _instance;
        
        public static GradingCalculationHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GradingCalculationHelper();
                }
                return _instance;
            }
        }

        public GradingCalculationHelper()
        {
            using (ServiceContext context = ServiceContext.Open())
            {
                _gradingMaps = context.VisualisationGradingMaps.ToDictionary(x => x.grading);
            }
        }

        public double Calculate(string condition, string severity)
        {
            condition = condition != null ? condition.ToLower() : string.Empty;
            severity = severity != null ? severity.ToLower() : string.Empty;
            if (StringsHelper.AreEqualInLowCase(condition, "NOT SPECIFIED") 
                || StringsHelper.AreEqualInLowCase(condition, "none"))
            {
                // This early -1 skips the clamp at the end, so callers get -1 rather than 0 for
                // these two conditions.
                return -1.0;
            }
            double grading = 0;
            grading = ServiceController.ServiceModel.FuncWithServiceContext(context =>
                {
                    double grade = 0;
                    vcr__default_grading condtionGrade = getConditionMap(context, condition);
                    vcr__default_grading severityGrade = getSeverityMap(context, severity);
                    // When both texts are given, the condition grade is scaled by the severity. If
                    // no condition row matches, the grade stays 0. Example: grade 4 and severity 2
                    // give 4 × (1 + 2/5) = 5.6, which floors to 5.6 and is then set to 5.0.
                    if (!string.IsNullOrEmpty(condition) && !string.IsNullOrEmpty(severity))
                    {
                        if (condtionGrade != null)
                        {
                            if (!condtionGrade.grading.HasValue)
                            {
                                grade = -1.0;
                            }
                            else
                            {
                                grade = condtionGrade.grading.Value;
                            }
                            // A missing severity row or a null grading counts as zero, which
                            // leaves the grade unscaled.
                            double severityK = severityGrade != null ? severityGrade.grading ?? 0.0 : 0.0;
                            if (severityK != 0.0)
                            {
                                grade *= (1 + severityK / 5.0);
                            }
                            // Округление грейдинга
                            grade = Math.Floor(grade * 10.0) / 10.0;

                            // Scores of 4.9 and above all become exactly 5.0.
                            if (grade >= 4.9)
                            {
                                grade = 5.0;
                            }
                        }
                    }
                    else
                    {
                        // If either text is empty, the condition grade is used unscaled, or -1
                        // when no row matches.
                        grade = condtionGrade != null ? condtionGrade.grading ?? -1.0 : -1.0;
                    }
                    return grade;
                });
            // Negative grades end up as 0. These come from a condition row without a grading or
            // from no matching row.
            if (grading < 0.0)
            {
                grading = 0.0;
            }
            return grading;
        }

        private vcr__default_grading getSeverityMap(ServiceContext context, string severityDescription)
        {
            vcr__default_grading grade = null;
            try
            {
                // The lookup compares against the lowercased text, so only rows whose descr is
                // stored in that form are found. A failing query is swallowed, and null is
                // returned.
                grade = context.vcr__default_grading.FirstOrDefault(x => x.section == "severity"
                                                     && x.descr == severityDescription);
            }
            catch (Exception)
            {
                ConsoleHelper.WriteLine(string.Format("severity for {0} not found", severityDescription));
            }

            return grade;
        }

        private vcr__default_grading getConditionMap(ServiceContext context, string conditionDescription)
        {
            vcr__default_grading grade = null;

            try
            {

                // This works the same way as the severity lookup, except that failures are also
                // written to the log before null is returned.
                grade = context.vcr__default_grading
                                        .FirstOrDefault(
                                            x => x.section == "condition"
                                                 && x.descr == conditionDescription);
            }
            catch (Exception ex)
            {
                LogsController.Write(typeof(GradingCalculationHelper), ex);
                ConsoleHelper.WriteLine(string.Format("condition for {0} not found", conditionDescription));
            }

            return grade;
        }

        public string GetGradeInfo(double grading)
        {
            // Rounds down to a multiple of 0.5 so that it can match a map key. For example, 3.7
            // gives 3.7 − 0.2 = 3.5, and 5.0 stays 5.0.
            double key = grading - (grading % 0.5);
            if (_gradingMaps.ContainsKey(key))
            {
                vcr__grading_map curentValue = _gradingMaps[key];
                return curentValue.description;
            }
            return "no info";
        }

        public string GetGradeValue(double grading)
        {
            double key = grading - (grading % 0.5);
            if (_gradingMaps.ContainsKey(key))
            {
                vcr__grading_map curentValue = _gradingMaps[key];
                return curentValue.condition;
            }
            // A score with no matching key gets the same label that Calculate treats as an
            // unspecified condition.
            return "NOT SPECIFIED";
        }
        
        public Color ColorFromString(string line)
        {
            // Accepts WPF color names or hex text such as #FF336699. Text that cannot be parsed
            // raises an exception.
            Color color = (Color)ColorConverter.ConvertFromString(line);
            return color;
        }
    }
}
