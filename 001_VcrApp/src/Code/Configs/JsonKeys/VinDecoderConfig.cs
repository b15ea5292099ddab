/*
 * Holds mutable static key names for decoded VIN data in an internal class. TrimInteriorKey and
 * TrimExteriorKey share their text with SerializersConfig.VehicleInteriorKey and
 * VehicleExteriorKey, while MainOptionsKey is mainOptions, not main.
 */
namespace VcrApp.Code.Configs.JsonKeys {
    static class VinDecoderConfig {
        public static string DecodedTrimsKey = "more_trim";
        public static string TitleKey = "ymm";
        public static string OriginalKey = "original";

        public static string TrimOptionsKey = "options";
        public static string TrimMainOptionsKey = "main";
        public static string TrimOtherOptionsKey = "other";
        public static string TrimInteriorKey = "interior";
        public static string TrimExteriorKey = "exterior";
        public static string DecodedInfoKey = "decoded";
        public static string MainOptionsKey = "mainOptions";
    }
}
