using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VcrApp.Entities.SystemEntities
{
    public class UserInformation
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long user { get; set; }

        public string PassHash { get; set; }
        public string Login { get; set; }
        public string Domain { get; set; }
        public long SiteId { get; set; }
        public string InventoryUsersHash { get; set; }
    }
}
