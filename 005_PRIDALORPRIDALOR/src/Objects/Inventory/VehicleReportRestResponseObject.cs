/*
 * Describes a vehicle report with two structs: the report body, and a wrapper that adds the
 * vehicle and user ids, report_id, e_tag and image ids. The wrapper holds the body by value, so
 * each copy of a wrapper carries its own copy of the report.
 */
using System.Collections.Generic;

namespace PRIDALOR.PRIDALOR.Objects.Inventory
{
    #region Public Structs

    /// <summary>
    /// Sale settings, inspection details and free text sit beside grouped condition maps. Dates and
    /// times are plain strings, and every map and array stays null until it is set.
    /// </summary>
    public struct VehicleReportRestResponseObject
    {
        #region Public Properties

        public int[] img { get; set; }
        public bool sell_mode_bid { get; set; }
        public bool sell_mode_buynow { get; set; }
        public bool sell_mode_offer { get; set; }
        public string listing_category { get; set; }
        public string end_date_time { get; set; }
        public string currency_code { get; set; }
        /// <summary>
        /// Prices and the bid increment are int, so they hold whole amounts only; the currency is
        /// known only from currency_code.
        /// </summary>
        public int buy_now_price { get; set; }
        public int bid_increment { get; set; }
        public int floor_price { get; set; }
        public int starting_bid_price { get; set; }
        public string start_date_time { get; set; }
        public string inspected_by { get; set; }
        public string inspection_date { get; set; }
        public bool as_is { get; set; }
        public bool salvage { get; set; }
        public bool manuals { get; set; }
        public string odor { get; set; }
        public string physical_address { get; set; }
        public string facilitated_auction_code { get; set; }
        public string inspection_company_id { get; set; }
        public string physical_location_code { get; set; }
        public string physical_location_ind { get; set; }
        public bool frame_damage { get; set; }
        public int[] options_selected { get; set; }
        public string[] options_other_str { get; set; }
        public string[] array_disclosure_code { get; set; }
        public string e_tag { get; set; }

        public string comments_text { get; set; }
        public string description_text { get; set; }

        // Extra vehicle info
        public int condition_title { get; set; }
        public string basic_audio { get; set; }

        public string title_status { get; set; }

        public string title_state { get; set; }
        public string basic_top_style { get; set; }

        public string interior_type { get; set; }

        /// <summary>
        /// Each condition group maps a string key to a ConditionRestObject. The values are structs,
        /// so changing an entry means reading it, editing the copy and storing it back under its
        /// key.
        /// </summary>
        public Dictionary<string, ConditionRestObject> array_conditions_exterior { get; set; }
        public Dictionary<string, ConditionRestObject> array_conditions_interior { get; set; }
        public Dictionary<string, ConditionRestObject> array_conditions_mechanics { get; set; }
        public Dictionary<string, ConditionRestObject> array_conditions_frame { get; set; }
        public Dictionary<string, ConditionRestObject> array_conditions_prior_paint { get; set; }
        public Dictionary<string, ConditionRestObject> array_conditions_other { get; set; }

        /// <summary>
        /// Tires use their own map of TireRestObject values rather than condition entries.
        /// </summary>
        public Dictionary<string, TireRestObject> array_conditions_tires { get; set; }

        public KeyRestObject[] array_keys_widget { get; set; }

        public FunctionalInspectionRestObject[] array_functional_inspections { get; set; }

        #endregion Public Properties
    }

    public struct VehicleReportRestResponseWrapper
    {
        #region Public Properties

        public int vehicleID { get; set; }
        public int userID { get; set; }
        public string images_hash { get; set; }
        public string report_id { get; set; }
        public string e_tag { get; set; }
        public int[] images { get; set; }
        /// <summary>
        /// vehicle_report is a struct returned through a property, so an assignment like
        /// wrapper.vehicle_report.x = ... does not compile. Copy it to a local, change it, then
        /// assign it back.
        /// </summary>
        public VehicleReportRestResponseObject vehicle_report { get; set; }

        #endregion Public Properties
    }

    #endregion Public Structs
}
