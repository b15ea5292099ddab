/*
 * Struct for one condition entry: a numeric val, several text fields and an int img array. Because
 * it is a struct, a default instance has val 0, and its strings and array are null.
 */
namespace PRIDALOR.PRIDALOR.Objects.Inventory
{
    public struct ConditionRestObject
    {
        #region Public Properties

        public double val { get; set; }
        public string section { get; set; }
        public string condition { get; set; }
        public string comments { get; set; }
        public string name { get; set; }
        public int[] img { get; set; }
        public string description { get; set; }
        public string descriptionnew { get; set; }

        #endregion Public Properties
    }
}
