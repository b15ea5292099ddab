/*
 * Keeps two lookup tables between section ids and their translated names. They are built from
 * LocalizationController.Translate when the type is first used and rebuilt on demand by
 * PrepareAliases, and GetFriendlyAlias and GetNormalAlias read them in opposite directions.
 */
using System.Collections.Generic;
using VcrLocalization.Localization;

namespace VcrApp.Code.Configs {
    public class SectionsNamesConfig {
        public static string PriorPaintSectionId = "prior_paint";
        public static string OtherSectionId = "other";
        public static string MechanicsSectionId = "mechanics";
        public static string ExteriorSectionId = "exterior";
        public static string InteriorSectionId = "interior";
        public static string FrameSectionId = "frame";
        
        static private Dictionary<string, string> _systemToFriendlyAliases = new Dictionary<string, string>();
        static private Dictionary<string, string> _friendlyToSystemAliases = new Dictionary<string, string>();

        static SectionsNamesConfig() {
            PrepareAliases();
        }

        /// <summary>
        /// Both maps are cleared first, so a repeat call replaces the entries instead of failing on
        /// duplicate keys. The maps store the section id strings as they are at call time, so
        /// reassigning one of those fields needs another call before lookups reflect it.
        /// </summary>
        public static void PrepareAliases() {
            _systemToFriendlyAliases.Clear();
            _friendlyToSystemAliases.Clear();
            _systemToFriendlyAliases.Add(PriorPaintSectionId, LocalizationController.Translate( LocalizedContentConfig.SectionPaint));
            _systemToFriendlyAliases.Add(OtherSectionId, LocalizationController.Translate(LocalizedContentConfig.SectionOther));
            _systemToFriendlyAliases.Add(FrameSectionId, LocalizationController.Translate(LocalizedContentConfig.SectionFrame));
            _systemToFriendlyAliases.Add(InteriorSectionId, LocalizationController.Translate(LocalizedContentConfig.SectionInterior));
            _systemToFriendlyAliases.Add(ExteriorSectionId, LocalizationController.Translate(LocalizedContentConfig.SectionExterior));
            _systemToFriendlyAliases.Add(MechanicsSectionId, LocalizationController.Translate(LocalizedContentConfig.SectionMechanics));

            foreach(var item in _systemToFriendlyAliases) {
                // Add throws ArgumentException if two sections translate to the same text, which
                // leaves the reverse map partly filled.
                _friendlyToSystemAliases.Add(item.Value, item.Key);
            }
        }

        public static string GetFriendlyAlias(string str) {
            var resultAlias = getAlias(str, _systemToFriendlyAliases);
            return resultAlias;
        }

        public static string GetNormalAlias(string str) {
            var resultAlias = getAlias(str, _friendlyToSystemAliases);
            return resultAlias;
        }

        /// <summary>
        /// An unknown key returns string.Empty. For example, GetFriendlyAlias of frame returns the
        /// SectionFrame translation, while GetNormalAlias of frame returns empty unless some
        /// translation is literally frame. A null str makes ContainsKey throw
        /// ArgumentNullException, and matching is case-sensitive.
        /// </summary>
        private static string getAlias(string str, Dictionary<string, string> storage) {
            var hasAlias = storage.ContainsKey(str);
            if(hasAlias)
                return storage[str];
            else 
                return string.Empty;
        }
    }
}
