using System.ComponentModel.DataAnnotations;

namespace VcrApp.Entities.SystemEntities
{
    public class DevicesSettings
    {
        [Key]
        public long id { get; set; }

        public long user_id { get; set; }
        public string device_type { get; set; }
        public string device_name { get; set; }
    }
}
