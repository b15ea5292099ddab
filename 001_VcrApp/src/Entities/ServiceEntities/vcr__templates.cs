using System.ComponentModel.DataAnnotations;

namespace VcrApp.Entities.ServiceEntities
{
    public class vcr__templates
    {
        [Key]
        public long id { get; set; }

        public string template_type { get; set; }
        public string template_name { get; set; }
        public string template_text { get; set; }
    }
}
