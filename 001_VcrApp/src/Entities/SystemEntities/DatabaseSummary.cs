using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VcrApp.Entities.SystemEntities
{
    public class DatabaseSummary
    {
        [Key]
        [Column(Order = 0)]
        public string name { get; set; }

        [Key]
        [Column(Order = 1)]
        public string domain { get; set; }

        public string hash { get; set; }
    }
}
