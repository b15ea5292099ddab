/*
 * Contract linking an owner of type O, whose key is of type IDT, to one ImageEntry, with its own
 * string id and a numeric Order.
 */
namespace VcrApp.Entities.ReportEntities
{
    public interface IImageRelationContainer<O, IDT>
    {
        string id { get; set; }
        O Owner { get; set; }
        string ImageEntry_Id { get; set; }
        IDT Owner_Id { get; set; }
        ImageEntry ImageEntry { get; set; }
        long Order { get; set; }
    }
}
