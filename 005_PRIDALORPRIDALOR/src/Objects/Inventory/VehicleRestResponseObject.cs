/*
 * Struct for a vehicle record. The attributes from year through fuel_type, and the three prices,
 * are int values. vin, stock, mileage, the dates and the e-tag are strings. options is a string
 * array and images an int array, and both are null by default.
 */
namespace PRIDALOR.PRIDALOR.Objects.Inventory
{
    #region Public Structs

    public struct VehicleRestResponseObject
    {
        #region Public Properties

        public int vehicleID { get; set; }
        public int userID { get; set; }
        public int status { get; set; }
        public int condition { get; set; }
        public string vin { get; set; }
        public int year { get; set; }
        public int make { get; set; }
        public int model { get; set; }
        public int trim { get; set; }
        public string stock { get; set; }
        public int motorized_type { get; set; }
        public int body { get; set; }
        public int exterior { get; set; }
        public int interior { get; set; }
        public int doors { get; set; }
        public int engine_cyl { get; set; }
        public int transmission { get; set; }
        public int drive_type { get; set; }
        public int fuel_type { get; set; }
        public string free_text { get; set; }
        public string mm_code { get; set; }
        /// <summary>
        /// mileage is a string, so a caller must parse it before doing any arithmetic.
        /// </summary>
        public string mileage { get; set; }
        public int price_start { get; set; }
        public int price_min { get; set; }
        public string description { get; set; }
        public int price_current { get; set; }
        public string created_on { get; set; }
        public string edit_on { get; set; }
        public string[] options { get; set; }
        public int[] images { get; set; }
        public string image_hash { get; set; }
        public string e_tag_vehicle { get; set; }
        public string comments_text { get; set; }

        #endregion Public Properties
    }

    #endregion Public Structs
}
