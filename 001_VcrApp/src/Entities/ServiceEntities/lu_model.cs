using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VcrApp.Entities.ServiceEntities
{
    public class lu_model : ILookUp
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long id { get; set; }

        public long master_id { get; set; }
        public string lookup_name { get; set; }
    }
}
