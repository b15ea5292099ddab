using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VcrApp.Entities.ServiceEntities
{
    public class vcr__default_grading
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long id { get; set; }

        public string section { get; set; }
        public string descr { get; set; }
        public double? grading { get; set; }
    }
}
