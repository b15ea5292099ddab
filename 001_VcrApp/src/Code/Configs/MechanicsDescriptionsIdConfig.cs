/*
 * Holds snake_case identifiers for mechanical parts as mutable static fields, read through the
 * type. The empty constructor gives instances no state.
 */
namespace VcrApp.Code.Configs
{
    public class MechanicsDescriptionsIdConfig
    {
        public MechanicsDescriptionsIdConfig() { }

        public static string OverallMechanics = "overall_mechanics";
        /// <summary>
        /// The four wheel ids follow the same corner-position naming as the window and door
        /// mechanics ids below.
        /// </summary>
        public static string LFWheel = "left_front_wheel";
        public static string LRWheel = "left_rear_wheel";
        public static string RFWheel = "right_front_wheel";
        public static string RRWheel = "right_rear_wheel";
        public static string PowerSteering = "power_steering";
        public static string ClimateControl = "climate_control";
        public static string Electrics = "electrics";
        public static string FrontShocks = "front_shocks";
        /// <summary>
        /// Engine and Transmission hold engine and transmission, the same text as
        /// SerializersConfig.EngineKey and TransmissionKey, so code keyed on the bare string cannot
        /// tell a part id from those vehicle fields.
        /// </summary>
        public static string Engine = "engine";
        public static string Clutch = "clutch";
        public static string FrontBrakes = "front_brakes";
        public static string FrontAxle = "front_axle";
        public static string Transmission = "transmission";
        public static string Battery = "battery";
        public static object RearShocks = "rear_shocks";
        public static string RearAxle = "rear_axle";
        public static string Exhaust = "exhaust";
        public static string RearBrakes = "rear_brakes";
        public static string Emissions = "emissions";
        /// <summary>
        /// The window and door mechanics ids each come in four corner positions, and the
        /// win_mechanics and door_mechanics suffixes keep the two groups apart.
        /// </summary>
        public static string LFWinMechanics = "left_front_win_mechanics";
        public static string LRWinMechanics = "left_rear_win_mechanics";
        public static string LFDoorMechanics = "left_front_door_mechanics";
        public static string LRDoorMechanics = "left_rear_door_mechanics";
        public static string RFWinMechanics = "right_front_win_mechanics";
        public static string RRWinMechanics = "right_rear_win_mechanics";
        public static string RFDoorMechanics = "right_front_door_mechanics";
        public static string RRDoorMechanics = "right_rear_door_mechanics";
    }
}
