using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VcrApp.Entities.ServiceEntities
{
    public class vcr__grading_map
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long id { get; set; }

        public double grading { get; set; }
        public string condition { get; set; }
        public string description { get; set; }
        public string color { get; set; }
        public string highlight_color { get; set; }
    }
}
