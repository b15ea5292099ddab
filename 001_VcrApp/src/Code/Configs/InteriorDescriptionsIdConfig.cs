/*
 * Holds snake_case identifiers for interior parts as mutable static fields, read through the type.
 * The empty constructor gives instances no state.
 */
namespace VcrApp.Code.Configs
{
    public class InteriorDescriptionsIdConfig
    {
        public InteriorDescriptionsIdConfig() { }

        public static string OverallInterior = "overall_interior";
        public static string SteeringWheel = "steering_wheel";
        public static string AirBag = "airbag";
        public static string Dash = "dash";
        public static string Audio = "audio";
        public static string Console = "console";
        public static string ShiftKnob = "shift_knob";
        public static string GloveBox = "glovebox";
        public static string LFCarpet = "left_front_carpet";
        public static string RFCarpet = "right_front_carpet";
        public static string LFDoorPanel = "left_front_door_panel";
        public static string RRCarpet = "right_rear_carpet";
        public static string LRCarpet = "left_rear_carpet";
        public static string LRDoorPanel = "left_rear_door_panel";
        /// <summary>
        /// FrontCarpet sits alongside the four per-position carpet ids above, so a single front
        /// carpet and the individual carpets each have their own identifier.
        /// </summary>
        public static string FrontCarpet = "front_carpet";
        public static object RFDoorPanel = "right_front_door_panel";
        /// <summary>
        /// FrontSeat and RearSeat likewise sit alongside the per-position seat ids at the end of
        /// the list.
        /// </summary>
        public static string FrontSeat = "front_seat";
        public static string RRDoorPanel = "right_rear_door_panel";
        public static string RearSeat = "rear_seat";
        public static string ThirdRowSeat = "third_row_seat";
        public static string Headliner = "headliner";
        public static string SunRoof = "sunroof";
        public static string Gauges = "gauges";
        public static string RearMirror = "rear_mirror";
        public static string Trunk = "trunk";
        public static string Lamp = "lamp";
        public static string RFSeat = "right_front_seat";
        public static string LFSeat = "left_front_seat";
        public static string RRSeat = "right_rear_seat";
        public static string LRSeat = "left_rear_seat";
        /// <summary>
        /// Odor holds the same text as SerializersConfig.OdorKey, so code keyed on the bare string
        /// cannot tell this part id from that JSON key.
        /// </summary>
        public static string Odor = "odor";
    }
}
