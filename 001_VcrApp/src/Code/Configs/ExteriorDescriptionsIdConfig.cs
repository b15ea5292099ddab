/*
 * Holds snake_case identifiers for exterior vehicle parts as mutable static fields, read through
 * the type. The empty constructor adds nothing, so an instance gives access to no extra state.
 */
namespace VcrApp.Code.Configs
{
    public  class ExteriorDescriptionsIdConfig
    {
        public ExteriorDescriptionsIdConfig() { }

        public static string ConvertibleTop = "convertible_top";
        public static string Grill = "grill";
        public static string LRDoor = "left_rear_door";
        public static string RearBumper = "rear_bumper";
        public static string Taillight = "taillight";
        public static string RRDoor = "right_rear_door";
        public static string LiftGate = "lift_gate";
        public static string HeadLight = "headlight";
        /// <summary>
        /// OverallExterior is the only overall_ entry here; the frame, interior and mechanics id
        /// classes hold overall_frame, overall_interior and overall_mechanics in the same way.
        /// </summary>
        public static string OverallExterior = "overall_exterior";
        public static string RearLid = "rear_lid";
        public static string TailGate = "tail_gate";
        public static string FrontBumper = "front_bumper";
        public static string LeftFender = "left_fender";
        public static string Windshield = "windshield";
        public static string LeftQuarter = "left_quarter";
        public static object RightQuarter = "right_quarter";
        /// <summary>
        /// The frame ids use frame_left_rocker_panel and frame_right_rocker_panel, so these rocker
        /// panel ids stay distinct from their frame counterparts.
        /// </summary>
        public static string LeftRockerPanel = "left_rocker_panel";
        public static string RFDoor = "right_front_door";
        public static string RightFender = "right_fender";
        public static string RightBedSide = "right_bed_side";
        public static string LFDoor = "left_front_door";
        public static object LeftBedSide = "left_bed_side";
        public static object RearWindow = "rear_window";
        public static object Top = "top";
        public static object RightRockerPanel = "right_rocker_panel";
        public static object Hood = "hood";
    }
}
