/*
 * Holds one const device-type tag, which is compiled into every caller that reads it.
 */
namespace VcrApp.Code.Configs {
    public class DevicesConfig {
        public const string CAM_DEVICE_TYPE = "CAM_DEVICE";

        public DevicesConfig() { }
    }
}
