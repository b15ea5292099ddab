using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VcrApp.Entities.ServiceEntities
{
    public class lu_geo_state : ILookUp
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long id { get; set; }

        [ForeignKey("master")]
        public long master_id { get; set; }

        public string lookup_name { get; set; }

        public virtual lu_geo_country master { get; set; }

        /// <summary>
        /// Name of the country, the group of the state in lists.
        /// </summary>
        [NotMapped]
        public string ParentName => master == null ? string.Empty : master.lookup_name;
    }
}
