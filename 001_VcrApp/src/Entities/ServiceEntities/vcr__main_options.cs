using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VcrApp.Entities.ServiceEntities
{
    public class vcr__main_options : ILookUp
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long id { get; set; }

        [ForeignKey("master")]
        public long master_id { get; set; }

        public string lookup_name { get; set; }

        public virtual vcr__main_options_groups master { get; set; }

        [NotMapped]
        public bool Selected { get; set; }

        /// <summary>
        /// Name of the group of the option in the options list.
        /// </summary>
        [NotMapped]
        public string GroupName => master == null ? string.Empty : master.lookup_name;
    }
}
