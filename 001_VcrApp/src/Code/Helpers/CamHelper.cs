/*
 * Captures the frame shown in a WPF Image control as a JPEG file and attaches it to the report
 * being edited. GetImageFromCamera has GetJpgImage render the control and WriteFile store the
 * bytes under a temporary name. It then moves the file to a vehicle-based name and adds an
 * ImagePreviewItem to the given collection. Failures are logged and shown in an error dialog
 * rather than thrown.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC;
using VcrApp.UC.Panels;
using VcrResources;
using VcrUtilsLib.Helpers.Calculation;
using VcrUtilsLib.LogsController;
using VcrLocalization.Localization;
using VcrApp.UC.ReportEditor;

namespace VcrApp.Code.Helpers
{
    public static class CamHelper
    {
        public static void GetImageFromCamera(Image imgVideo,
            ObservableCollection<ImagePreviewItem> collection,
            ResponsiveImagesContainer container)
        {
            try
            {
                // The temporary file name is derived from the SHA-1 of the current time rendered
                // as text.
                string randomName = CryptographyHelper.CalculateSha1ToString(DateTime.Now.ToString());
                var imgPath = ImagesHelper.BuildPath(randomName);
                //сохранили картинку на диск
                WriteFile(imgVideo, imgPath);

                //вытащили наполнение отчета для пути
                VehicleInspectionReport reportData = ContentController.ReportsController.CurrentReport;

                // The final name is built from the current report's vehicle id, so a report with a
                // vehicle must be open here; otherwise the catch below reports the error.
                string imageName = ImagesHelper.CreateRandomName(reportData.Vehicle.vehicle_id);

                //если уже существует, то не надо перемещать
                if (!File.Exists(imageName))
                    File.Move(imgPath, imageName);

                var imageItem = new ImagePreviewItem(imageName, container);
                var imageUploader = WindowsController.ReportEditor.ImageGallery.ImageUploader;
                // Only images going into a collection other than the uploader's own image list are
                // also queued in the uploader's buffer.
                if (collection != imageUploader.ResponsiveImagesContainer.Images)
                    imageUploader.AddToBuffer(imageItem);
                collection.Add(imageItem);
                ContentController.ReportsController.SetDirty();
            }
            catch (Exception exception)
            {
                LogsController.Write(typeof(CamHelper), exception);
                ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error),
                                                 exception.Message);
            }
        }
        private static void WriteFile(Image imgVideo, string path)
        {
            byte[] b = null;

            b = GetJpgImage(imgVideo, 1.0, 100);
            var stream = new FileStream(path, FileMode.OpenOrCreate);
            foreach (byte t in b)
            {
                stream.WriteByte(t);
            }
            stream.Close();
        }

        /// <summary>
        /// Snapshots any element into JPEG bytes at 96 DPI. The pixel size is RenderSize times
        /// scale, cut down to whole pixels: for a 640.7 x 480 element and scale 0.5 the bitmap is
        /// 320 x 240.
        /// </summary>
        private static byte[] GetJpgImage(UIElement source, double scale, int quality)
        {
            double actualHeight = source.RenderSize.Height;
            double actualWidth = source.RenderSize.Width;

            double renderHeight = actualHeight*scale;
            double renderWidth = actualWidth*scale;

            var renderTarget = new RenderTargetBitmap((int)renderWidth, (int)renderHeight, 96, 96, PixelFormats.Pbgra32);
            var sourceBrush = new VisualBrush(source);

            var drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();

            // The drawing context must be closed by this using block before Render, since a
            // DrawingVisual only takes its content once its context is closed.
            using(drawingContext)
            {
                drawingContext.PushTransform(new ScaleTransform(scale, scale));
                drawingContext.DrawRectangle(sourceBrush, null, new Rect(new Point(0, 0), new Point(actualWidth, actualHeight)));
            }
            renderTarget.Render(drawingVisual);

            var jpegEncoder = new JpegBitmapEncoder {QualityLevel = quality};
            jpegEncoder.Frames.Add(BitmapFrame.Create(renderTarget));
            var imageStream = new MemoryStream();
            using (imageStream)
            {
                jpegEncoder.Save(imageStream);
                return imageStream.ToArray();
            }
        }
    }
}
