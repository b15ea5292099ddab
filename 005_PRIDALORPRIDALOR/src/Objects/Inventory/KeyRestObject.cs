/*
 * Struct for one key entry: string type, status and comments, plus an int img array.
 */
namespace PRIDALOR.PRIDALOR.Objects.Inventory
{
    public struct KeyRestObject
    {
        #region Public Properties

        public string type { get; set; }
        public string status { get; set; }
        /// <summary>
        /// quantity is a string, so nothing here checks that it is numeric.
        /// </summary>
        public string quantity { get; set; }
        public string comments { get; set; }
        public int[] img { get; set; }

        #endregion Public Properties
    }
}
