/*
 * Holds mutable static key names for settings data. InspectedByKey matches
 * SerializersConfig.InspectedByKey, and the two list names match
 * SerializersConfig.InspectionCompanyKey and FacilitatedAuctionKey, so a settings list and a
 * report field share one key text.
 */
namespace VcrApp.Code.Configs.JsonKeys {
    public static class SettingsSynchronizationConfig {
        public static string DefaultsKey = "defaults";

        public static string InspectedByKey = "inspected_by";

        public static string InspectionCompIdSettingsKey = "inspection_comp_id_settings";
        public static string InspectionCompIdSettingsListName = "inspection_company_id";

        public static string FacilitatedAuctionSettingsKey = "facilitated_auction_settings";
        public static string FacilitatedAuctionSettingsListName = "facilitated_auction_code";

        public static string DefaultValueOfSettingsKey = "default_value";

        public static string AvaliableValuesKey = "available_values";
    }
}
