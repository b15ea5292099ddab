/*
 * Holds mutable static tokens for developer switches, plus an instance name. The empty public
 * constructor gives an instance no state, so the fields are read through the type.
 */
namespace VcrApp.Code.Configs {
    public class DeveloperConfig {
        public DeveloperConfig() { }

        public static string DevWindowActivationArgument = "debug";
        public static string UpdateDesactivationArgument = "notupdate";
        public static string LocalizationRefreshingDesactivationArgument = "notrefreshloc";
        public static string SaveRequestsAndResponsesArgument = "post";
        public static string SaveTimingsArgument = "timing";
        public static string InstanceName = "VcrApp";
    }
}
