using System.ComponentModel.DataAnnotations;

namespace VcrApp.Entities.SystemEntities
{
    public class InventoryTaxonomy
    {
        [Key]
        public long id { get; set; }

        public long user_id { get; set; }
        public long visible_user_id { get; set; }
    }
}
