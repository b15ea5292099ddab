/*
 * Collects page sizes and JSON key names as const members, and sets ServiceStack.Text's
 * process-wide JsConfig in its static constructor. The regions group the keys by subject:
 * vehicles, reports, report keys, selling, tires, conditions and functional inspections. Several
 * keys share text (status, comments, img, condition and vehicle_id each appear under more than one
 * name), so renaming a key means changing every name that should follow it. Const values are
 * copied into callers at compile time, so changing one requires rebuilding the code that depends
 * on it.
 */
using System;
using VcrUtilsLib.Configs;
using ServiceStack.Text;
using VcrUtilsLib.Helpers;

namespace VcrApp.Code.Configs.JsonKeys {
    public class SerializersConfig {
        #region vehicle search keys
        public const int VehiclesPageSize = 50;
        #endregion

        #region vir archive
        public const int ReportsPageSize = 10;
        #endregion

        #region parsing and serialization
        /// <summary>
        /// MaxJsonLength is 999999, and NullValue is the four-letter text null rather than a null
        /// reference, so comparing against it is a string comparison.
        /// </summary>
        public const int MaxJsonLength = 999999;
        public const string NullValue = "null";

        public const string TotalRecordsKey = "total_records";
        public const string RecordsListKey = "list";
        public const string TotalPagesKey = "total_pages";
        public const string VehicleInspectionReportsArrayKey = "reports";
        public const int RecordsCountToSave = 10;

        public const string VehicleInspectionReportIdKey = "report_id";
        
        /// <summary>
        /// ReportJsonVehicleIdKey and ReportJsonSerializeVehicleIdKey differ only in the case of
        /// their last letter, so case-sensitive lookups treat vehicleID and vehicleId as different
        /// keys.
        /// </summary>
        public const string ReportJsonVehicleIdKey = "vehicleID";
        public const string ReportJsonSerializeVehicleIdKey = "vehicleId";
        public const string VehicleIdKey = "vehicle_id";
        public const string ImagesKey = "images";
        public const string VehicleInspectionReportKey = "vehicle_report";
        public const string DescriptionKey = "description_text";
        public const string CommentsKey = "comments_text";
        public const string UserIdKey = "userId";
        public const string OdometerUnitsKey = "odometer_units";
        public const string ImagesHashKey = "images_hash";


        /// <summary>
        /// EtagVehicleIdKey repeats VehicleIdKey's vehicle_id, and EtagVehicleEtagKey repeats
        /// EtagVehicleKey below, so either name in each pair reads the same JSON field.
        /// </summary>
        public const string EtagReportExistsKey = "vcr_exists";
        public const string EtagVehicleIdKey = "vehicle_id";
        public const string EtagVehicleEtagKey = "e_tag_vehicle";
        public const string EtagReportEtagKey = "e_tag_vcr";

        public const string ReportEtagKey = "e_tag";
        public const string EditOnKey = "edit_on";
        public const string VehicleReportExistsKey = "vcr_report_exists";

        /// <summary>
        /// VehicleUserIdKey is userID while UserIdKey above is userId; the two differ only in case.
        /// </summary>
        public const string VehicleUserIdKey = "userID";
        public const string VehicleConditionKey = "condition";
        public const string VehicleInteriorKey = "interior";
        public const string VehicleExteriorKey = "exterior";
        public const string VehicleStatusKey = "status";
        public const string EtagVehicleKey = "e_tag_vehicle";
        public const string VinKey = "vin";
        public const string MotorizedTypeKey = "motorized_type";
        public const string YearKey = "year";
        public const string MakeKey = "make";
        public const string ModelKey = "model";
        public const string TrimKey = "trim";
        public const string FreeTextKey = "free_text";
        public const string ConditionTitleKey = "condition_title";
        public const string MileageKey = "mileage";
        public const string ColorExteriorKey = "color_exterior";
        public const string StockKey = "stock";
        public const string BodyStyleKey = "body_style";
        public const string DoorsKey = "doors";
        public const string FuelKey = "fuel";
        public const string EngineKey = "engine";
        public const string TransmissionKey = "transmission";
        public const string DriveTypeKey = "drive_type";
        public const string ColorInteriorKey = "color_interior";
        public const string AudioKey = "basic_audio";
        public const string TitleStatusKey = "title_status";
        public const string TitleStateKey = "title_state";
        public const string TopStyleKey = "basic_top_style";
        public const string InteriorTypeKey = "interior_type";


        #region report key serialize
        /// <summary>
        /// ReportKeysArrayKey and ReportKeysSerializerArrayKey name different fields,
        /// array_keys_widget and array_keys, so the two constants are not interchangeable.
        /// </summary>
        public const string ReportKeysArrayKey = "array_keys_widget";
        public const string ReportKeysSerializerArrayKey = "array_keys";
        public const string ReportKeysCommentsKey = "comments";
        public const string ReportKeysQuantityKey = "quantity";
        public const string ReportKeysStatusKey = "status";
        public const string ReportKeysTypeKey = "type";
        public const string ReportKeysImagesKey = "img";
        #endregion

        public const string OptionsKey = "options_selected";
        public const string OtherOptionsStringKey = "options_other_str";
        public const string OtherOptionsArrayKey = "options_other";
        public const string PhysicalAddressKey = "physical_address";
        /// <summary>
        /// PhysicalLocationKey and PhysicalLocationCodeKey have the same text as two keys in
        /// DefaultValuesConfig.DefaultStrings, so those defaults can be looked up with these
        /// constants.
        /// </summary>
        public const string PhysicalLocationKey = "physical_location_ind";
        public const string FacilitatedAuctionKey = "facilitated_auction_code";
        public const string InspectionCompanyKey = "inspection_company_id";
        public const string PhysicalLocationCodeKey = "physical_location_code";
        
        #region sell type keys
        public const string ListingCategoryKey = "listing_category";
        public const string StartTimeKey = "start_date_time";
        public const string EndTimeKey = "end_date_time";
        public const string BidIncrementKey = "bid_increment";
        public const string FloorPriceKey = "floor_price";
        public const string BuyNowKey = "buy_now_price";
        public const string StartingBidKey = "starting_bid_price";
        public const string CurrencyCodeKey = "currency_code";
        public const string SellModeBidKey = "sell_mode_bid";
        public const string SellModeBuyNowKey = "sell_mode_buynow";
        public const string SellModeOfferKey = "sell_mode_offer";
        #endregion

        #region tires keys
        public const string TiresArrayKey = "array_tires_widget";
        public const string TireManufacturerKey = "manufacturer";
        public const string TireSizeKey = "size";
        public const string TireStatusKey = "status";
        public const string TireTreadKey = "tread";
        public const string TireFormulaKey = "formula";

        #endregion
        #region conditions keys
        /// <summary>
        /// Each of the seven section array names below starts with array_conditions_ followed by a
        /// section name. For every one except tires, that suffix equals a section id in
        /// SectionsNamesConfig.
        /// </summary>
        public const string ConditionsArrayKey = "array_conditions_widget";
        public const string ExteriorConditionsArray = "array_conditions_exterior";
        public const string InteriorConditionsArray = "array_conditions_interior";
        public const string MechanicsConditionsArray = "array_conditions_mechanics";
        public const string PaintConditionsArray = "array_conditions_prior_paint";
        public const string OtherConditionsArray = "array_conditions_other";
        public const string TiresConditionsArray = "array_conditions_tires";
        public const string FrameConditionsArray = "array_conditions_frame";

        public const string OverallConditionsArrayKey = "overall_array_conditions_widget";
        public const string ConditionsConditionKey = "condition";
        public const string ConditionsImagesKey = "img";
        public const string ConditionsValueKey = "val";
        /// <summary>
        /// ConditionNegativeValue is the string -1, not an int, so it is compared with the text of
        /// a val field.
        /// </summary>
        public const string ConditionNegativeValue = "-1";
        public const string ConditionsSectionKey = "section";
        public const string ConditionsDescriptionKey = "description";
        public const string ConditionNameKey = "name";
        public const string ConditionsCommentsKey = "comments";
        public const string InspectionDateKey = "inspection_date";
        /// <summary>
        /// OdorKey and InspectedByKey carry the same text as InteriorDescriptionsIdConfig.Odor and
        /// SettingsSynchronizationConfig.InspectedByKey.
        /// </summary>
        public const string OdorKey = "odor";
        public const string InspectedByKey = "inspected_by";
        public const string FrameDamageKey = "frame_damage";
        public const string ManualsKey = "manuals";
        public const string AsIsKey = "as_is";
        public const string SalvageKey = "salvage";
        public const string PaintArrayKey = "array_prior_paint_widget";
        public const string DisclosureCodeArrayKey = "array_disclosure_code";


        /// <summary>
        /// The functional inspection keys reuse status and comments, which the report key, tire and
        /// condition keys also use.
        /// </summary>
        public const string FunctionalInspectionComponentKey = "component";
        public const string FunctionalInspectionOrderKey = "order";
        public const string FunctionalInspectionImagesKey = "pictures";
        public const string FunctionalInspectionCommentsKey = "comments";
        public const string FunctionalInspectionStatusKey = "status";
        public const string FunctionalInspectionInternalIdKey = "id";
        public const string FunctionalInspectionArrayKey = "array_functional_inspections";

        /// <summary>
        /// ConditionsDescriptionNewKey is descriptionnew, a separate field from
        /// ConditionsDescriptionKey's description.
        /// </summary>
        public const string ConditionsDescriptionNewKey = "descriptionnew";
        #endregion
        #endregion

        /// <summary>
        /// Every other member is a const, which callers read without initializing this type. So
        /// this constructor runs only when an instance is created or type initialization is forced
        /// some other way, and until then JsConfig keeps whatever settings it already had.
        /// </summary>
        static SerializersConfig() {
            // Reset clears any earlier global JsConfig settings, so the lines after it define the
            // whole configuration.
            JsConfig.Reset();
            JsConfig.DateHandler = DateHandler.ISO8601;
            // With this on, JSON objects read into object-typed members come back as string
            // dictionaries.
            JsConfig.ConvertObjectTypesIntoStringDictionary = true;
            // For DateTime these custom functions are used in place of the DateHandler setting.
            // Text written by ToVcrTimeString is read back by ParseExact with
            // DateTimeConfig.DateTimeSerializingFormat, so the two must produce and accept the
            // same format.
            JsConfig<DateTime>.SerializeFn = t => DateTimeHelper.ToVcrTimeString(t);
            // ParseExact throws FormatException for any text that does not match that format
            // exactly, and ArgumentNullException for null.
            JsConfig<DateTime>.DeSerializeFn = s => DateTime.ParseExact(s, DateTimeConfig.DateTimeSerializingFormat, DateTimeConfig.DateTimeCultureInfo);
        }
    }
}
