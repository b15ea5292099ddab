/*
 * Mutable static switches: updating and localization refreshing start on, request, response and
 * timing saving start off, and the touch flag defaults to false.
 */
namespace VcrApp.Code.Configs
{
    public static class ModulesConfiguration {
        public static bool UpdatingModuleIsOn = true;
        public static bool LocalizationRefreshingIsOn = true;
        public static bool SaveRequestsResponses = false;
        public static bool SaveTimings = false;

        public static bool ToushScreenIsEnabled {
            get;
            set;
        }
    }
}
