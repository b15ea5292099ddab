/*
 * Connects a functional inspection item to an item images window. Open loads the item's images in
 * display order, fills the window's gallery from the report gallery and shows the window, and
 * SaveImages writes a container's images back to the item.
 */
namespace VcrApp.Windows
{
    using System.Linq;
    using System.Windows;

    using VcrApp.Code.Controllers;
    using VcrApp.Entities.ReportEntities;

    using VcrLocalization.Localization;

    public class FunctionalInspectionImageWindowBridge : AbstractImageWindowBridge
    {
        #region Constructors and Destructors

        public FunctionalInspectionImageWindowBridge(object item) : base(item)
        {
            this.window = new ItemImagesWindow();
        }

        #endregion

        #region Public Methods

        public override void PrepareStrings()
        {
            this.window.Title = LocalizationController.Translate(LocalizedContentConfig.ItemImagesWindowTitle);
            internal_prepare_strings();
        }

        public override void Open()
        {
            // The report editor owns the window, and the item's images are shown sorted by Order.
            this.window.Owner = WindowsController.ReportEditor;
            FunctionalInspection current = this.GetItem<FunctionalInspection>();
            var ordered =
              current.ImagesEntries.OrderBy(x => x.Order);
            this.window.ImagesContainer.GetImages(ordered.Select(x => x.ImageEntry));
            var gallery = WindowsController.ReportEditor.ImageGallery;
            var container = gallery.ImageUploader.ResponsiveImagesContainer;
            this.window.Gallery.FillContainer(container.Images.ToList(), this.window.ImagesContainer.Images.ToList());
            this.window.Open(this);
        }

        public override void SaveImages(VcrApp.UC.Panels.ResponsiveImagesContainer imagesContainer)
        {
            // Stores the container's images on the wrapped item as functional inspection image
            // entries.
            imagesContainer.SaveImages<FunctionalInspectionImageEntry, FunctionalInspection, string>(this.Item);
        }

        #endregion
    }
}
