/*
 * Struct for one pricing record. The make, model, trim, body and drive-type ids are int, but
 * engine_id and transmission_id are strings. The engine size, cylinder and power fields are also
 * strings, so each must be parsed before any numeric use.
 */
namespace PRIDALOR.PRIDALOR.Objects.VIN
{
    public struct VinDecodePricingRestObject
    {
        #region Public Properties

        public int id { get; set; }

        public int ext_trim_id { get; set; }

        public int year { get; set; }

        public string engine { get; set; }

        public string engine_size { get; set; }

        public string engine_cyl { get; set; }

        public string engine_hps { get; set; }

        public string drive_type { get; set; }

        public string transmission { get; set; }

        public int make_id { get; set; }

        public int model_id { get; set; }

        public int trim_id { get; set; }

        public string makename { get; set; }

        public string model_name { get; set; }

        public string trim_name { get; set; }

        public int body_id { get; set; }

        public string body_name { get; set; }

        public string ext_trim_name { get; set; }

        public string external_trim_url { get; set; }

        public string free_text { get; set; }

        public string engine_id { get; set; }

        public int drive_type_id { get; set; }

        public string transmission_id { get; set; }
        #endregion Public Properties
    }
}
