/*
 * Holds fixed strings and small lookup tables shared by the report UI, plus one mutable map of
 * per-control placeholder texts. PrepareNotSpecifiedValuesForControls must run before
 * GetNotSpecifiedForControl can return localized values. It fills the map with NOT SPECIFIED for
 * every auto-complete control, then overrides year, make, model, trim and body with the translated
 * SELECT prompts.
 */
using System.Collections.Generic;
using VcrApp.UC.ReportEditor;
using VcrLocalization.Localization;

namespace VcrApp.Code.Configs
{
    public static class Constants
    {
        public const string ImageInfoSeparator = "-";

        public const string OptionsDelimiter = "|OPTIONS_DELIMITER|";
        public const string DefaultValueMarker = "[DEFAULT]";
        public const string NotSpecifiedString = "NOT SPECIFIED";

        public const string SpareDescription = "spare";
        public const string None = "none";

        public const string NA = "n/a";

        public const string MainInformationSelectYear = "SELECT YEAR";
        public const string MainInformationSelectMake = "SELECT MAKE";
        public const string MainInformationSelectModel = "SELECT MODEL";
        public const string MainInformationSelectTrim = "SELECT TRIM";
        public const string MainInformationSelectBodyStyle = "SELECT BODY STYLE";

        public static void PrepareNotSpecifiedValuesForControls(UC_MainInformation mainInformation)
        {
            // Clearing first lets this be called again without Add throwing on names already
            // present.
            ControlsNotSpecifiedValues.Clear();

            foreach (var kvp in mainInformation.AutoCompletes)
            {
                ControlsNotSpecifiedValues.Add(kvp.Value.Name, NotSpecifiedString);
            }

            // Indexer assignment adds these keys even when no auto-complete has that name, and
            // replaces the value when one does.
            ControlsNotSpecifiedValues["year"] = LocalizationController.Translate(MainInformationSelectYear);
            ControlsNotSpecifiedValues["make"] = LocalizationController.Translate(MainInformationSelectMake);
            ControlsNotSpecifiedValues["model"] = LocalizationController.Translate(MainInformationSelectModel);
            ControlsNotSpecifiedValues["trim"] = LocalizationController.Translate(MainInformationSelectTrim);
            ControlsNotSpecifiedValues["body"] = LocalizationController.Translate(MainInformationSelectBodyStyle);

        }

        public static string GetNotSpecifiedForControl(string name)
        {
            if (ControlsNotSpecifiedValues.ContainsKey(name))
            {
                return ControlsNotSpecifiedValues[name];
            }
            // Unknown names, and every name before the map is prepared, fall back to the
            // untranslated NOT SPECIFIED.
            return NotSpecifiedString;
        }

        public static string[] PreorderedSeverityValues = new string[] { "less than 1/4\"", "1/4\" to 1/2\"", "1/2\" to 1\"", "less than 1\"" };
        public static string[] TiresDescriptions = new string[] {"rl", "rr", "fl", "fr"};
        public static string[] Odors = new string[] { "Foul", "None", "Smoke" };
        public static Dictionary<string, string> CurrencyGlyphs = new Dictionary<string, string> { { "EUR", "€" }, { "USD", "$" }, { "R", "R" } };
        public static Dictionary<string, string> ControlsNotSpecifiedValues = new Dictionary<string, string>();
        public static string DatabaseVersionKey = "VERSION";
    }
}
