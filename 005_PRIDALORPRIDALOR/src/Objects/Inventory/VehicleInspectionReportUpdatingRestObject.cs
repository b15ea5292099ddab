/*
 * Struct holding long vehicle and user ids, a report_id string and an untyped object array of
 * images. The ids here are long, while the report wrapper uses int.
 */
namespace PRIDALOR.PRIDALOR.Objects.Inventory
{
    public struct VehicleInspectionReportUpdatingRestObject
    {
        #region Public Properties

        public long vehicleId { get; set; }
        public string report_id { get; set; }
        public long userId { get; set; }
        public object[] images { get; set; }
        #endregion Public Properties
    }
}
