/*
 * Holds snake_case identifiers for frame parts as mutable static fields. They are neither const
 * nor readonly, so any code can reassign one, and every later reader then sees the new value.
 */
namespace VcrApp.Code.Configs
{
    public class FrameDescriptionsIdConfig
    {
        public FrameDescriptionsIdConfig() { }

        public static string OverallFrame = "overall_frame";
        public static string RadiatorCoreSupport = "radiator_core_support";
        public static string LFRail = "left_front_rail";
        public static string LeftStrutTowerApron = "left_strut_tower_apron";
        public static string LAPillar = "left_a_pillar";
        public static string LBPillar = "left_b_pillar";
        /// <summary>
        /// The frame_ prefix keeps this value apart from the exterior left_rocker_panel id; without
        /// it, the two parts would share one string.
        /// </summary>
        public static string FrameLeftRockerPanel = "frame_left_rocker_panel";
        public static string LCPillar = "left_c_pillar";
        public static string LDPillar = "left_d_pillar";
        public static string LRRail = "left_rear_rail";
        public static string LRLockPillar = "left_rear_lock_pillar";
        public static string PerimeterFrame = "perimeter_frame";
        public static string CowlPanelFirewall = "cowl_panel_firewall";
        public static string RFRail = "right_front_rail";
        public static string RightStrutTowerApron = "right_strut_tower_apron";
        public static object RAPillar = "right_a_pillar";
        public static string RBPillar = "right_b_pillar";
        public static string FrameRightRockerPanel = "frame_right_rocker_panel";
        public static string RCPillar = "right_c_pillar";
        public static string RDPillar = "right_d_pillar";
        public static string RRRail = "right_rear_rail";
        public static string RRLockPillar = "right_rear_lock_pillar";
        public static string FloorPans = "floor_pans";
        /// <summary>
        /// LApron and RApron hold left_apron and right_apron, which are separate from the
        /// left_strut_tower_apron and right_strut_tower_apron values above, so the two kinds of
        /// apron keep distinct ids.
        /// </summary>
        public static string LApron = "left_apron";
        public static string RApron = "right_apron";
    }
}
