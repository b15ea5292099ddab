/*
 * Contract for a template record with an integer id, a name and a value.
 */
namespace VcrApp.Entities.ServiceEntities
{
    public interface ITemplate
    {
        int id { get; set; }
        string name { get; set; }
        string value { get; set; }
    }
}
