/*
 * A reusable window for choosing the images of one report item, with an AbstractImageWindowBridge
 * supplying the titles, the starting images and the save logic for that kind of item. Open must
 * run first, because it stores the bridge that later calls go through. Files loaded from disk go
 * into the assigned list and, when that list is not the gallery's own, are also buffered in the
 * gallery uploader. Save hands the assigned list to the bridge and then commits the uploader
 * buffer and pending deletions. Cancel and the close box only hide the window, so the buffered
 * work stays uncommitted.
 */
namespace VcrApp.Windows
{
    using System.IO;
    using System.Windows;
    using Microsoft.Win32;
    using VcrApp.Code.Containers;
    using VcrApp.Code.Controllers;
    using VcrApp.Code.Helpers;
    using VcrApp.UC;
    using WpfCap;

    /// <summary>
    ///     Логика взаимодействия для ItemImagesWindow.xaml
    /// </summary>
    public partial class ItemImagesWindow
    {
        #region Static and constant fields

        /// <summary>
        /// Every instance of this window uses this one dialog, so its settings carry over from one
        /// use to the next.
        /// </summary>
        private static OpenFileDialog openFileDialog = new OpenFileDialog();

        #endregion

        #region Properties

        private AbstractImageWindowBridge Bridge { get; set; }

        #endregion

        #region Constructors

        public ItemImagesWindow()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Public methods

        public void Open(AbstractImageWindowBridge bridge)
        {
            this.Bridge = bridge;
            this.PrepareStrings();
            this.Show();
            this.Activate();
            // The camera button is enabled only when at least one capture device exists, and this
            // is checked again on each Open.
            this.ShotButton.IsEnabled = DevicesManager.Instance.Devices.Length > 0;
        }

        #endregion

        #region Methods

        private void PrepareStrings()
        {
            this.Bridge.PrepareStrings();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // The bridge persists the assigned images before the buffered gallery additions and
            // the pending deletions are committed.
            this.Bridge.SaveImages(this.ImagesContainer);

            WindowsController.ReportEditor.ImageGallery.ImageUploader.AcceptFromBuffer();
            this.DeleteImagePanel.Accept();
            this.Hide();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }        

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close keeps the window object alive so its bridge can show it again
            // later, and the close box acts like Cancel.
            e.Cancel = true;
            this.Hide();
        }

        private void TakeAPicture_OnClick(object sender, RoutedEventArgs e)
        {
            var cameraWindow = new CameraWindow
            {
                Container = this.ImagesContainer,
                Collection = this.ImagesContainer.Images,
                Owner = this
            };

            cameraWindow.ShowDialog();
        }

        private void UploadImages_Click(object sender, RoutedEventArgs e)
        {
            if (openFileDialog.ShowDialog(this).Value)
            {
                for (int i = 0; i < openFileDialog.FileNames.Length; i++)
                {
                    string fileName = openFileDialog.FileNames[i];
                    // Paths that no longer exist are skipped without any message.
                    if (File.Exists(fileName))
                    {
                        ImagePreviewItem item = ImagesHelper.CreateImagePreviewItem(fileName, this.ImagesContainer);
                        var imageUploader = WindowsController.ReportEditor.ImageGallery.ImageUploader;
                        // This compares collection references, so a file added while the assigned
                        // list is the gallery's own collection is not buffered a second time.
                        if (this.ImagesContainer.Images != imageUploader.ResponsiveImagesContainer.Images)                        
                        {
                            imageUploader.AddToBuffer(item);
                        }

                        this.ImagesContainer.Images.Add(item);
                    }
                }
            }
        }

        #endregion
    }
}
