/*
 * Struct for one tire. Only value is numeric (a double); formula, manufacturer, tread, status and
 * size all stay strings.
 */
namespace PRIDALOR.PRIDALOR.Objects.Inventory
{
    public struct TireRestObject
    {
        #region Public Properties

        public string formula { get; set; }

        public string manufacturer { get; set; }

        public string tread { get; set; }

        public double value { get; set; }

        public string status { get; set; }

        public string size { get; set; }

        #endregion Public Properties
    }
}
