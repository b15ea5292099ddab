using System.ComponentModel.DataAnnotations;

namespace VcrApp.Entities.SystemEntities
{
    public class DefaultValue
    {
        [Key]
        public long id { get; set; }

        public string name { get; set; }
        public string value { get; set; }
        public long user_id { get; set; }
    }
}
