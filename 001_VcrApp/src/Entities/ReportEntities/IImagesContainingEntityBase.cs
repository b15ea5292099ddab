/*
 * Declares no members; it only gives implementing types a common type.
 */
namespace VcrApp.Entities.ReportEntities
{
    public interface IImagesContainingEntityBase
    {
    }
}
