using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VcrApp.Entities.SystemEntities
{
    public class UsersTaxonomy
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long user { get; set; }

        public string username { get; set; }
        public long parent_id { get; set; }
        public long root { get; set; }
    }
}
