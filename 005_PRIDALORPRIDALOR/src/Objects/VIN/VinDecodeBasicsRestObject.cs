/*
 * Struct of decoded VIN basics. Most attributes are int codes, and trim, engine, transmission and
 * fuel type each also have a *_name string. engine and drive_type themselves are strings here, not
 * ints. mainOptions maps int keys to text, mainOptionsIds is a separate int array, and both are
 * null in a default instance.
 */
using System.Collections.Generic;

namespace PRIDALOR.PRIDALOR.Objects.VIN
{
    public struct VinDecodeBasicsRestObject
    {
        #region Public Properties

        public int year { get; set; }

        public int make { get; set; }

        public int model { get; set; }

        public int trim { get; set; }

        public string trim_name { get; set; }

        public int style { get; set; }

        public string engine { get; set; }

        public string engine_name { get; set; }

        public int doors { get; set; }

        public string drive_type { get; set; }

        public int transmission { get; set; }

        public string transmission_name { get; set; }

        public int title { get; set; }

        public int condition { get; set; }

        public int fuel_type { get; set; }

        public string fuel_type_name { get; set; }

        public Dictionary<int, string> mainOptions { get; set; }

        public int[] mainOptionsIds { get; set; }

        public int exterior { get; set; }

        public int interior { get; set; }

        #endregion Public Properties
    }
}
