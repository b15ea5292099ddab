using System.ComponentModel.DataAnnotations;

namespace VcrApp.Entities.SystemEntities
{
    public class SettingsList
    {
        [Key]
        public long id { get; set; }

        public string list_name { get; set; }
        public string value { get; set; }
        public long user_id { get; set; }
    }
}
