/*
 * Struct for one functional inspection entry: component, status, comments and an int array of
 * pictures, which is null by default.
 */
namespace PRIDALOR.PRIDALOR.Objects.Inventory
{
    public struct FunctionalInspectionRestObject
    {
        #region Public Properties

        public string component { get; set; }

        public string status { get; set; }

        public int[] pictures { get; set; }

        public string comments { get; set; }

        #endregion Public Properties
    }
}
