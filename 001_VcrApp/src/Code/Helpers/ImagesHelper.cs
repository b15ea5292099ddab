/*
 * Keeps vehicle photos as files in the images directory, named as vehicle id, a hyphen and a
 * global id, with a .jpg extension. It copies or downloads files under those names, deletes them
 * one entry at a time or per vehicle, and removes a preview item's references from the open
 * report's condition templates, report keys and functional inspections. Thumbnails are decoded at
 * 200 pixels wide, encoded as GIF into the thumbs directory and cached in PreviewsPool. The static
 * constructor empties the thumbs directory before the class is first used, so a new session starts
 * with no thumbnail files. Missing images are queued on LoadingQueue, and DownloadImage writes to
 * a temporary file before moving it into place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media;
using VcrApp.Code.Configs;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.LoadingQueue;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC.Panels;
using VcrApp.UC.ReportEditor.Condition;
using VcrUtilsLib;
using LogsController = VcrUtilsLib.LogsController;
using VcrUtilsLib.Helpers.IO;
using VcrUtilsLib.Helpers.Optimization;
using Image = System.Windows.Media.Imaging.BitmapImage;
using PRIDALOR.PRIDALOR.Web;
using System.Windows.Media.Imaging;
using VcrUtilsLib.Helpers.Calculation;

namespace VcrApp.Code.Helpers
{
    internal static class ImagesHelper
    {
     
        #region Thumbnails

        /// <summary>
        /// Maps a source image path to its generated thumbnail path. GetThumbnail trusts an entry
        /// only while the thumbnail file still exists.
        /// </summary>
        private static Dictionary<string, string> PreviewsPool = new Dictionary<string, string>();
        /// <summary>
        /// Keys are lower-case extensions with the leading dot, the form that Path.GetExtension
        /// followed by ToLower produces. The values are factories, so every caller gets a fresh
        /// encoder whose Frames collection starts empty.
        /// </summary>
        private static Dictionary<string, Func<BitmapEncoder>> EncodersDictionary = new Dictionary<string, Func<BitmapEncoder>>();
        static ImagesHelper()
        {
            RemoveThumbnails();
            EncodersDictionary.Add(".jpg", () => { return new JpegBitmapEncoder(); });
            EncodersDictionary.Add(".jpeg", () => { return new JpegBitmapEncoder(); });
            EncodersDictionary.Add(".tiff", () => { return new TiffBitmapEncoder(); });
            EncodersDictionary.Add(".tif", () => { return new TiffBitmapEncoder(); });
            EncodersDictionary.Add(".gif", () => { return new GifBitmapEncoder(); });
            EncodersDictionary.Add(".png", () => { return new PngBitmapEncoder(); });
            EncodersDictionary.Add(".bmp", () => { return new BmpBitmapEncoder(); });
            EncodersDictionary.Add(".wmp", () => { return new WmpBitmapEncoder(); });
        }

        /// <summary>
        /// Only the extension is checked, never the file content. For example, "a.JPG" becomes
        /// ".jpg" and gives true, while a path with no extension gives an empty key and false.
        /// </summary>
        public static bool IsImage(string path)
        {
            var format = Path.GetExtension(path).ToLower();
            return (EncodersDictionary.ContainsKey(format));
        }

        /// <summary>
        /// Deletes every file directly inside the thumbs directory and does not enter subfolders.
        /// </summary>
        private static void RemoveThumbnails()
        {
            var thumbs = Directory.GetFiles(PathConfigs.GetThumbsDirectory());
            foreach (var thumb in thumbs)
            {
                File.Delete(thumb);
            }
        }
        #endregion

        /// <summary>
        /// Copies the source into the images directory under a new GUID-based name for the current
        /// report's vehicle. The item points at the copy, so the original file is never referenced
        /// or changed.
        /// </summary>
        public static ImagePreviewItem CreateImagePreviewItem(string source, ResponsiveImagesContainer container)
        {
            var vehicle_id = ContentController.ReportsController.CurrentReport.Vehicle.vehicle_id;
            var name = CreateRandomName(vehicle_id);
            if (!File.Exists(name))
                File.Copy(source, name);
            var item = new ImagePreviewItem(name, container);
            return item;
        }

        /// <summary>
        /// First deletes the file of each listed entry by its GlobalId. RemoveVehicleEntries then
        /// sweeps up any other files that carry this vehicle's prefix, including ones that no entry
        /// lists.
        /// </summary>
        public static void KillUnusedImages(Vehicle vehicleBuffer)
        {
            foreach (var entry in vehicleBuffer.ImageEntries)
            {
                var name = CreateName(entry.GlobalId, vehicleBuffer.vehicle_id);
                RemoveImage(name);
            }
            RemoveVehicleEntries(vehicleBuffer.vehicle_id);
        }

        /// <summary>
        /// Takes a bare name, with no directory and no extension, and BuildPath adds both. A
        /// missing file is silently ignored.
        /// </summary>
        public static void RemoveImage(string name)
        {
            var path = BuildPath(name);
            if (!File.Exists(path))
                return;
            File.Delete(path);
        }

        public static void RemoveVehicleEntries(long vehicle_id)
        {
            var names = Directory.GetFiles(PathConfigs.ImagesDirectory);
            var vehIdAsString = vehicle_id.ToString();
            // The trailing hyphen keeps prefixes apart: vehicle 12 matches "12-ab.jpg" but not
            // "123-ab.jpg".
            var files = names.Where(x => StringsHelper.GetFileNameFromPath(x).StartsWithInLowCase(vehIdAsString + "-"));
            foreach (var file in files)
            {
                File.Delete(file);
            }
        }

        public static void RemoveEntriesInTemplates(ImagePreviewItem obj)
        {
            var report = ContentController.ReportsController.CurrentReport;
            // ToArray takes a snapshot of the template list before it is iterated.
            foreach (var template in report.VehicleCondition.ConditionTemplates.ToArray())
            {
                var images = template.ImagesEntries;
                // ToList materialises the matches. Removing from ImagesEntries while the lazy
                // Where query is still enumerating that same collection would break the
                // enumeration. Every matching entry in a template is removed.
                var temp = images.Where(x => x.ImageEntry.LocalId.AreEqualInLowCase(obj.LocalId)).ToList();
                foreach (var t in temp)
                {
                    template.ImagesEntries.Remove(t);
                    var uiElement = UiController.getUiElement(template.Section, template.Description);
                    // A template with no matching UI element keeps its entry removed, but its
                    // display flag and grade are not refreshed.
                    if (uiElement == null) continue;

                    uiElement.ContainImages = template.ImagesEntries.Count > 0;
                    // The grade is recomputed from the template's condition and severity so the UI
                    // element reflects the change.
                    uiElement.Grade = GradingCalculationHelper.Instance.Calculate(template.Condition, template.Severity);
                }
            }
        }

        /// <summary>
        /// Reads the report keys from the grid's ItemsSource. Unlike the template version, only the
        /// first matching entry per key is removed.
        /// </summary>
        public static void RemoveEntriesInReportKeys(ImagePreviewItem obj)
        {
            var dataGrid = WindowsController.ReportEditor.Condition.ReportKeys.ReportKeysDataGrid;
            var reportKeys = dataGrid.ItemsSource as ObservableCollection<ReportKey>;
            foreach (var reportKey in reportKeys) 
            {
                var tempNullKeys = reportKey.ImagesEntries;
                var tempNullKey = tempNullKeys.FirstOrDefault(x => x.ImageEntry.LocalId.AreEqualInLowCase(obj.LocalId));

                if (tempNullKey == null) continue;
                reportKey.ImagesEntries.Remove(tempNullKey);
            }
        }

        /// <summary>
        /// Follows the same pattern for functional inspections: at most one matching entry is
        /// removed per inspection.
        /// </summary>
        public static void RemoveEntriesInFunctionalInspection(ImagePreviewItem obj)
        {
            var dataGrid = WindowsController.ReportEditor.Condition.FunctionalInspection.FunctionalInspectionsDataGrid;
            var fncInspections = dataGrid.ItemsSource as ObservableCollection<FunctionalInspection>;
            foreach (var fncInsp in fncInspections)
            {
                var tempNullKeys = fncInsp.ImagesEntries;
                var tempNullKey = tempNullKeys.FirstOrDefault(x => x.ImageEntry.LocalId.AreEqualInLowCase(obj.LocalId));

                if (tempNullKey == null) continue;
                fncInsp.ImagesEntries.Remove(tempNullKey);
            }
        }

        public static bool IsExist(string source)
        {
            // Uses an ordinal substring test, so it is true for any path containing the images
            // directory, such as a path from BuildPath. It does not check that the file exists.
            return source.IndexOf(PathConfigs.ImagesDirectory, StringComparison.Ordinal) > -1;
        }

        public static string CreateRandomName(long vehicle_id)
        {
            // Removing the GUID's hyphens leaves 32 hex characters. The only hyphen in the
            // resulting name is then the one CreateName inserts, which GetImageIdFromName relies
            // on.
            var globalId = Guid.NewGuid().ToString().Replace("-", "");
            var name = ImagesHelper.CreateName(globalId, vehicle_id);
            var path = ImagesHelper.BuildPath(name);
            // Returns a full path, for example ImagesDirectory\42-<32 hex>.jpg for vehicle 42, not
            // the bare name.
            return path;
        }

        public static string BuildPath(string name)
        {
            // The extension is always .jpg, whatever format the file really holds.
            var path = String.Format(@"{0}\{1}.jpg", PathConfigs.ImagesDirectory, name);
            return path;
        }

        public static string CreateName(string globalId, long vehicle_id)
        {
            // This is the inverse of GetImageIdFromName: (abc, 42) gives "42-abc".
            return vehicle_id + "-" + globalId;
        }

        public static string GetImageIdFromName(string name)
        {
            // Splits at the first hyphen: "42-abc" gives "abc". A name without a hyphen gives an
            // empty string.
            var index = name.IndexOf("-");
            if (index > -1)
                return name.Substring(index + 1);
            return String.Empty;
        }

        /// <summary>
        /// The cached path is reused only while its file exists; otherwise a new thumbnail is built
        /// and the cache entry is replaced.
        /// </summary>
        public static string GetThumbnail(string source)
        {
            if (PreviewsPool.ContainsKey(source) && File.Exists(PreviewsPool[source]))
                return PreviewsPool[source];
            return createThumbnail(source);
        }

        private static string createThumbnail(string source)
        {
            try
            {
                var bytes = LoadImageData(source);
                // A width of 200 with a height of 0 lets WPF scale the height to keep the aspect
                // ratio.
                var image = CreateImage(source, 200, 0);
                // The thumbnail keeps the source's file name and extension, even though GIF data
                // is written to it.
                var thumbPath = getThumbsPathForImage(source);
                bytes = GetEncodedImageData(image, ".gif");
                SaveImageData(bytes, thumbPath);
                PreviewsPool[source] = thumbPath;
                return thumbPath;
            }
            catch (Exception)
            {
                // On any failure the original path is returned so the caller still has something
                // to show. Nothing is cached, so the next call tries again.
                return source;
            }
        }

        private static string getThumbsPathForImage(string source)
        {            
            var fileName = StringsHelper.GetFileNameWithExtensionFromPath(source);
            var path = PathConfigs.GetThumbsDirectory() + "\\" + fileName;
            return path;
        }

        static ImageSource CreateImage(string source, int decodePixelWidth, int decodePixelHeight)
        {
            try
            {
                using (
                    FileStream imageFile = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var myImage = new Image();
                    imageFile.Seek(0, SeekOrigin.Begin);
                    myImage.BeginInit();
                    // IgnoreColorProfile skips embedded colour profiles, and PreservePixelFormat
                    // keeps the stored pixel format instead of converting it.
                    myImage.CreateOptions = BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreColorProfile;
                    // OnLoad decodes the whole image during EndInit, which is why the stream can
                    // be disposed when the using block ends.
                    myImage.CacheOption = BitmapCacheOption.OnLoad;
                    myImage.DecodePixelWidth = decodePixelWidth;
                    myImage.DecodePixelHeight = decodePixelHeight;
                    myImage.StreamSource = imageFile;
                    myImage.EndInit();
                    // Freezing makes the image read-only and usable from threads other than the
                    // one that created it.
                    myImage.Freeze();
                    return myImage;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        internal static byte[] GetEncodedImageData(ImageSource image, string preferredFormat)
        {
            byte[] result = null;
            // A format missing from EncodersDictionary throws KeyNotFoundException at this lookup.
            var encoder = EncodersDictionary[preferredFormat.ToLower()]();
            // Any ImageSource that is not a BitmapSource, such as a drawing, leaves the result
            // null.
            if (image is BitmapSource)
            {
                var stream = new MemoryStream();
                var source = image as BitmapSource;
                encoder.Frames.Add(BitmapFrame.Create((BitmapSource)source));
                encoder.Save(stream);
                stream.Seek(0, SeekOrigin.Begin);
                result = new byte[stream.Length];
                var binaryReader = new BinaryReader(stream);
                // The encoded stream is rewound and copied into an array that matches its length
                // exactly.
                binaryReader.Read(result, 0, (int)stream.Length);
                binaryReader.Close();
                stream.Close();
            }

            return result;
        }

        private static byte[] LoadImageData(string filePath)
        {
            FileStream sourceData = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            BinaryReader myReader = new BinaryReader(sourceData);
            byte[] buffer = myReader.ReadBytes((int)sourceData.Length);
            myReader.Close();
            sourceData.Close();
            return buffer;
        }

        private static void SaveImageData(byte[] imageData, string filePath)
        {
            FileStream oFileStream;
            // FileMode.Create overwrites an existing file at the same path.
            oFileStream = new FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write);

            BinaryWriter myWriter = new BinaryWriter(oFileStream);
            myWriter.Write(imageData);
            myWriter.Close();
            oFileStream.Close();
        }

        public static void AddImagesToQueue(long vehicleId, int[] ids)
        {
            for (int i = 0; i < ids.Length; i++)
            {
                long entryGlobalId = ids[i];
                var filePath = BuildPath(CreateName(entryGlobalId.ToString(), vehicleId));
                // Only ids whose file is missing or empty get queued.
                if (!File.Exists(filePath) || filePath.CheckImageLength() == 0)
                {
                    var domain = ServiceController.UsersController.ApiProxy.SessionToken.Domain;
                    // The URL uses the loop position i, not the id. For example, with ids [7, 9]
                    // for vehicle 42, the second request asks for 42_1.jpg and the result is
                    // stored as 42-9.jpg, so the order of ids matters.
                    var url = string.Format("http://{0}/image/{1}_{2}.jpg", domain, vehicleId.ToString(), i);
                    var obj = new AwaitableImage(url, entryGlobalId, vehicleId);
                    if (obj != null)
                        LoadingQueue<AwaitableImage>.Instance.Add(obj);
                }
            }
        }

        public static String GetUrl(string name)
        {
            var token = ServiceController.UsersController.ApiProxy.SessionToken;
            var tokenId = token.TokenId;
            var domain = token.Domain;
            var uuid = token.Uuid;
            // Builds a request that carries the session's domain, uuid and token id. The name is
            // expected without an extension, because .jpg is appended here.
            var request = String.Format("http://{0}/api/vehicle/image/uuid/{1}/token/{2}/imagename/{3}.jpg", domain, uuid, tokenId, name);
            return request;
        }

        public static bool DownloadImage(string url, string filename, WebClientExt webClient)
        {
            var result = false;
            // A random seven-character temporary name in the images directory keeps a partial
            // download away from the final name.
            var tempPath = BuildPath(RandomsHelper.GetRandomName(7));
            var path = BuildPath(filename);
            try
            {
                if (File.Exists(tempPath))
                    File.Delete(tempPath);
                // If the final file already exists, nothing is downloaded and the method returns
                // false.
                if (!File.Exists(path))
                {
                    webClient.DownloadFile(url, tempPath);

                    using (Stream file = new FileStream(tempPath, FileMode.Open, FileAccess.Read))
                    {
                        // An empty download counts as failure; it is logged to the console and the
                        // temporary file is left for finally to delete.
                        if (file.Length > 0)
                            result = true;
                        else
                            ConsoleHelper.WriteLine("Stream length = 0");
                    }
                    // The existence check is repeated because the final file may have appeared
                    // during the download. In that case the temporary copy is discarded in
                    // finally, yet result stays true.
                    if (result && !File.Exists(path))
                        File.Move(tempPath, path);
                }
                return result;
            }
            catch (Exception error)
            {
                // Any error removes the final file, logs the exception, and rethrows as
                // InvalidOperationException naming the URL.
                if (File.Exists(path))
                    File.Delete(path);
                LogsController.LogsController.Write(typeof(ImagesHelper), error);
                throw new InvalidOperationException(String.Format("Bad try of image downloading: {0}", url));
            }
            finally
            {
                // The temporary file is deleted on every path: success, empty download or
                // exception.
                if (File.Exists(tempPath))
                    File.Delete(tempPath);
            }
        }
        /// <summary>
        /// Converts a System.Drawing image by saving it as BMP into memory and loading that stream
        /// with OnLoad, so decoding finishes inside EndInit. The result is not frozen, so it stays
        /// tied to the thread that created it.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapImage ToWpfImage(this System.Drawing.Image img)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // Save to a memory stream...
            img.Save(ms,System.Drawing.Imaging.ImageFormat.Bmp);
            ms.Seek(0, SeekOrigin.Begin);

            System.Windows.Media.Imaging.BitmapImage ix = new System.Windows.Media.Imaging.BitmapImage();
            ix.BeginInit();
            ix.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
            ix.StreamSource = ms;
            ix.EndInit();

            return ix;
        }


        /// <summary>
        /// Loads from an absolute path or URI and freezes the result. A relative path makes the Uri
        /// constructor throw, and any failure is logged and returns null instead of propagating.
        /// </summary>
        public static BitmapImage GetBitmapImage(string path)
        {
            try
            {
                var bti = new BitmapImage();
                bti.BeginInit();
                bti.UriSource = new Uri(path);
                bti.EndInit();
                bti.Freeze();
                return bti;
            }
            catch (Exception error)
            {
                LogsController.LogsController.Write(typeof (ImagesHelper), error);
                return null;
            }
            
        }
    }
}
