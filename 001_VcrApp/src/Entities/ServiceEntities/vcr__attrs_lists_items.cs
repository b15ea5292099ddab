using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VcrApp.Entities.ServiceEntities
{
    public class vcr__attrs_lists_items
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long id { get; set; }

        public string list_id { get; set; }
        public string item_caption { get; set; }
        public string item_value { get; set; }

        [NotMapped]
        public bool Selected { get; set; }
    }
}
