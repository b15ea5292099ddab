/*
 * ReportKeyImageWindowBridge connects ItemImagesWindow to a ReportKey. Open loads the key's images
 * in their stored order into the assigned list, fills the gallery from the report editor's
 * uploader, and then shows the window. SaveImages writes the assigned list back to the same item.
 */
namespace VcrApp.Windows
{
    using System.Linq;
    using VcrApp.Entities.ReportEntities;
    using VcrApp.UC.Panels;
    using VcrLocalization.Localization;

    public class ReportKeyImageWindowBridge : AbstractImageWindowBridge
    {
        #region Constructors

        public ReportKeyImageWindowBridge(object item) : base(item)
        {
            this.window = new ItemImagesWindow();
        }

        #endregion

        #region Methods

        public override void PrepareStrings()
        {
            this.window.Title = LocalizationController.Translate(LocalizedContentConfig.ItemImagesWindowTitle);

            this.internal_prepare_strings();
        }

        public override void Open()
        {
            // The report editor owns the window, so the window stays above the editor.
            this.window.Owner = VcrApp.Code.Controllers.WindowsController.ReportEditor;

            ReportKey reportKey = this.GetItem<ReportKey>();
            var entiresCollection = reportKey.ImagesEntries.OrderBy(x => x.Order);
            // Images are loaded by ascending Order, so an entry with Order 0 comes before one with
            // Order 2.
            this.window.ImagesContainer.GetImages(entiresCollection.Select(y => y.ImageEntry));

            var uc_ImageGallery = VcrApp.Code.Controllers.WindowsController.ReportEditor.ImageGallery;

            ResponsiveImagesContainer dataSource = uc_ImageGallery.ImageUploader.ResponsiveImagesContainer;

            // Both collections are copied with ToList, so FillContainer works on snapshots taken
            // at this moment.
            this.window.Gallery.FillContainer(dataSource.Images.ToList(), this.window.ImagesContainer.Images.ToList());

            this.window.Open(this);
        }

        public override void SaveImages(ResponsiveImagesContainer imagesContainer)
        {
            imagesContainer.SaveImages<ReportKeyImageEntry, ReportKey, string>(this.Item);
        }
        #endregion
    }
}
