/*
 * Class grouping a vehicle_id with two e-tag strings and a vcr_exists flag.
 */
namespace PRIDALOR.PRIDALOR.Objects.Inventory
{
    public class Etag
    {
        public long vehicle_id { get; set; }

        public string e_tag_vehicle { get; set; }

        public string e_tag_vcr { get; set; }

        public bool vcr_exists { get; set; }
    }
}
