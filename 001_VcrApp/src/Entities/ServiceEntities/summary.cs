using System.ComponentModel.DataAnnotations;

namespace VcrApp.Entities.ServiceEntities
{
    public class summary
    {
        [Key]
        public long id { get; set; }

        public string Hash { get; set; }
    }
}
