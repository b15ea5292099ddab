/*
 * Holds defaults for new report fields as mutable statics. The static constructor fills
 * DefaultStrings with four entries, and some of their keys, such as condition and
 * physical_location_ind, have the same text as JSON key constants in SerializersConfig.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VcrApp.Code.Configs {
    public static class DefaultValuesConfig {
        public static Dictionary<string, string> DefaultStrings = new Dictionary<string, string>();

        public static string DefaultReportKeyType = "MASTER";
        public static string DefaultReportKeyStatus = "PRESENT";
        public static int DefaultReportKeyQuantity = 1;
        public static int DefaultMotorizedType = 3;
        public static string DefaultReportKeyComment = "NOT SPECIFIED";

        public static string PhisicalLocationCodeActivationIdentifier = "at distribution center";
        public static string PhysicalLocationCodeActivationId = "dc";
        
        public static string SoldAsIsYesListingCategory = "as is";
        public static string SoldAsIsNoListingCategory = "standard";

        public static string OdorDefaultValue = "None";
        public static string SpareTreadDefaultValue = "n/a";

        public static ObservableCollection<string> InspectedByValues = new ObservableCollection<string>();

        public static string InspectedByDefault {
            get;
            set;
        }

        /// <summary>
        /// Field initializers run before this body, so InspectedByValues is still empty here and
        /// InspectedByDefault starts as null until something assigns it. Dictionary.Add throws on a
        /// repeated key, so each key added below must be unique.
        /// </summary>
        static DefaultValuesConfig() {
            DefaultStrings.Add("condition", "USED");
            DefaultStrings.Add("motorizedType", "CARS & TRUCKS & VANS");
            DefaultStrings.Add("physical_location_ind", "at auction");
            DefaultStrings.Add("physical_location_code", "adesa boston");
            InspectedByDefault = InspectedByValues.FirstOrDefault();
        }
    }
}
