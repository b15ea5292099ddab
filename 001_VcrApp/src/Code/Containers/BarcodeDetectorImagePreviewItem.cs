/*
 * Holds one image path for the barcode detector preview and loads its bitmap once, in the
 * constructor. A missing file gets the shared empty bitmap, any other path is loaded through
 * ImagesHelper, and a failed load is logged instead of thrown.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using VcrUtilsLib.LogsController;

namespace VcrApp.Code.Containers
{
    public class BarcodeDetectorImagePreviewItem
    {
        /// <summary>
        /// Изображение для отображения
        /// </summary>
        public BitmapImage Image { get; set; }
        
        /// <summary>
        /// Адрес исходного изображения
        /// </summary>
        public string Source { get; set; }

        public BarcodeDetectorImagePreviewItem(string src)
        {
            Source = src;
            GetView();
        }

        private void GetView()
        {
            try
            {
                // File.Exists is also false for null or empty paths, so those get the empty bitmap
                // too.
                if (!File.Exists(Source))
                {
                    Image = Code.Configs.ImagesConfig.EmptyBitmap;
                }
                else
                {
                    Image = loadImage(Source);
                }
            }
            catch (Exception ex)
            {
                // The error is only logged; Image stays null and the constructor still completes.
                LogsController.Write(GetType(), ex);
            }
        }

        private BitmapImage loadImage(string source)
        {
            var tempImage = Helpers.ImagesHelper.GetBitmapImage(source);
            return tempImage;
        }
    }
}
