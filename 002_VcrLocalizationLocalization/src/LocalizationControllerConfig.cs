/*
 * Names the XML elements and attributes of localisation files as mutable statics; a file written
 * under other names is not read back.
 */
namespace VcrLocalization.Localization
{
    public class LocalizationControllerConfig
    {
        public static string DefaultLocalisationName = "English";

        public static string RootElementName = "localization";

        public static string NameAttribute = "name";

        public static string SourceAttribute = "source";
        
        public static string TranslateAttribute = "translate";

        public static string TokenElementName = "token";
    }
}
