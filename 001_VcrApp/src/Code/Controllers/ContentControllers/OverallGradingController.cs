/*
 * Turns the current report's condition templates into a JSON array, sends it to the API's grade
 * call and parses the reply as a number. Templates whose Condition is "NOT SPECIFIED" are left
 * out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VcrUtilsLib.Configs;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Helpers;
using VcrUtilsLib.LogsController;

namespace VcrApp.Code.Controllers.ContentControllers
{
    internal class OverallGradingController
    {
        public static double GetGrade()
        {
            var currentReport = ContentController.ReportsController.CurrentReport;
            var templates = currentReport.VehicleCondition.ConditionTemplates.Where(x => x.Condition != "NOT SPECIFIED").ToList();

            var stringBuilder = new StringBuilder();
            stringBuilder.Append('[');

            for (int i = 0; i < templates.Count; i++)
            {
                var template = templates[i];

                stringBuilder.Append('{');
                // Each object carries comments (taken from Severity, with quotes escaped),
                // condition and section; condition and section are appended without escaping.
                stringBuilder.Append("\"comments\":\"").Append(template.Severity.Replace("\"", "\\\"")).Append('"').Append(',');
                stringBuilder.Append("\"condition\":\"").Append(template.Condition).Append('"').Append(',');
                stringBuilder.Append("\"section\":\"").Append(template.Section).Append('"');
                stringBuilder.Append('}').Append(',');
            }

            stringBuilder.Append(']');
            var gradeString = stringBuilder.ToString();

            // Drops the trailing comma: two templates give "[{..},{..},]" and end as
            // "[{..},{..}]"; an empty list stays "[]", whose length of 2 skips this.
            if (gradeString.Length > 2)
                gradeString = gradeString.Remove(gradeString.LastIndexOf(','), 1);

            // Quotes are stripped from the reply, so "3.5" parses to 3.5 under DateTimeConfig's
            // culture; a reply that fails to parse is logged and rethrown as
            // InvalidOperationException.
            var result = ServiceController.UsersController.ApiProxy.GetGrade(gradeString).Replace("\"", "");

            try
            {
                var returningValue = Convert.ToDouble(result, DateTimeConfig.DateTimeCultureInfo);

                return returningValue;
            }
            catch (Exception ex)
            {
                LogsController.Write(typeof (OverallGradingController), ex);
                throw new InvalidOperationException("Error response for overall grading");
            }
        }
    }
}
