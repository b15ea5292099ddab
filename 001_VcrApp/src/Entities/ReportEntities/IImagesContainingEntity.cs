/*
 * Extends IImagesContainingEntityBase with a settable observable collection of image entries of
 * type T.
 */
using System.Collections.ObjectModel;

namespace VcrApp.Entities.ReportEntities
{
    public interface IImagesContainingEntity<T> : IImagesContainingEntityBase
    {
        ObservableCollection<T> ImagesEntries { get; set; }
    }
}
