/*
 * Gives a gallery image a bitmap to bind to. The constructor either loads the file at once or
 * shows the empty bitmap and subscribes to the loading queue. The queue's LoadingDone callback
 * then loads the file and raises PropertyChanged for Image so the view refreshes. Name, LocalId
 * and vehicle_id are recomputed from Source every time they are read.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Media.Imaging;
using VcrApp.Code.Helpers;
using VcrApp.Code.LoadingQueue;
using VcrApp.UC.Panels;
using VcrUtilsLib.Helpers.Optimization;
using VcrUtilsLib.LogsController;
using VcrUtilsLib.WorkingQueue;

namespace VcrApp.Code.Containers
{
    /// <summary>
    /// One image of a report gallery. Source is the image file "&lt;vehicle_id&gt;-&lt;LocalId&gt;.jpg";
    /// a file that is not downloaded yet is asked from the loading queue first
    /// </summary>
    public class ImagePreviewItem : IDownloadingSubscriber, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised only from LoadingDone; assigning Image directly does not notify bindings.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Изображение для отображения
        /// </summary>
        public BitmapImage Image { get; set; }

        /// <summary>
        /// Адрес исходного изображения
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Адрес копии изображения в папке изображений
        /// </summary>
        public string Destination { get; set; }

        public ResponsiveImagesContainer Owner { get; private set; }

        public string Name
        {
            get { return StringsHelper.GetFileNameFromPath(Source); }
        }

        public string LocalId
        {
            get { return ImagesHelper.GetImageIdFromName(Name); }
        }

        public string vehicle_id
        {
            get
            {
                // vehicle_id is the text before the first hyphen of the file name, e.g.
                // "123-7.jpg" gives "123"; a name with no hyphen gives an empty string.
                var index = Name.IndexOf("-", StringComparison.Ordinal);
                return index > -1 ? Name.Substring(0, index) : String.Empty;
            }
        }

        public ImagePreviewItem(string source, ResponsiveImagesContainer owner)
        {
            Source = source;
            Owner = owner;
            // The queue is used only when the file is absent locally yet ImagesHelper.IsExist is
            // true for the source; returning early skips GetView, so Image stays the empty bitmap
            // until LoadingDone.
            if (!File.Exists(Source) && ImagesHelper.IsExist(Source))
            {
                Image = Configs.ImagesConfig.EmptyBitmap;
                LoadingQueue<AwaitableImage>.Instance.SubscribeIfNeed(this);
                return;
            }
            GetView();
        }

        public void LoadingDone(object sender, AwaitableWorkFinishedArgs e)
        {
            GetView();
            // Image is a plain auto-property, so this explicit notification is what makes bound
            // views show the loaded bitmap.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Image)));
        }

        private void GetView()
        {
            try
            {
                // A missing file falls back to the empty bitmap; if loading throws, the error is
                // logged and Image keeps its previous value, which is null on the constructor
                // path.
                Image = File.Exists(Source) ? ImagesHelper.GetBitmapImage(Source) : Configs.ImagesConfig.EmptyBitmap;
            }
            catch (Exception ex)
            {
                LogsController.Write(GetType(), ex);
            }
        }
    }
}
