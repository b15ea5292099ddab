/*
 * Contract for a named lookup row carrying its own id and a master id.
 */
namespace VcrApp.Entities.ServiceEntities
{
   public interface ILookUp
    {
        long id { get; set; }
        long master_id { get; set; }
        string lookup_name { get; set; }
        
    }
}
