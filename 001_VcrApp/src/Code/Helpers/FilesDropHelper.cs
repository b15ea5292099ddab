/*
 * Turns a drop of files and folders onto an image gallery into a list of image paths and hands it
 * to ImagesAddingHelper for background import. Dropped files are kept only if ImagesHelper.IsImage
 * accepts them. Dropped folders are searched through all their subfolders, and any path that is
 * neither is skipped.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.UC.Panels;
using VcrUtilsLib.LogsController;

namespace VcrApp.Code.Helpers
{
    public class FilesDropHelper
    {
        public static void DropFiles(ResponsiveImagesContainer destinationContainer, DragEventArgs dragEventArgs)
        {
            ImagesAddingHelper imagesAddingHelper = new ImagesAddingHelper();
            System.EventHandler cancelOnClosing = null;
            cancelOnClosing = delegate { imagesAddingHelper.Cancel(); ContentController.ReportsController.ReportClosing -= cancelOnClosing; };
            ContentController.ReportsController.ReportClosing += cancelOnClosing;//to prevent creating of addition image preview on closed tabs
            string[] files = (string[])dragEventArgs.Data.GetData(DataFormats.FileDrop);
            List<string> imageFiles = new List<string>();
            for (int i = 0; i < files.Length; i++)
            {
                string file = files[i];
                // A path that is not a file is either a folder, whose images are collected, or
                // missing. In both cases the IsImage check below is skipped.
                if (!File.Exists(file))
                {
                    if (Directory.Exists(file))
                    {
                        var filesList = new List<string>();
                        recurciveDirectoryImagesSearch(file, filesList);
                        foreach (var fileName in filesList)
                        {
                            imageFiles.Add(fileName);
                        }
                    }
                    continue;
                }
                if (ImagesHelper.IsImage(file))
                {
                    imageFiles.Add(file);
                }
            }
            imagesAddingHelper.AddImagesAsync(imageFiles, destinationContainer);
        }

        private static void createPreview(string path, ResponsiveImagesContainer container)
        {
            var previewItem = ImagesHelper.CreateImagePreviewItem(path, container);
            container.Images.Add(previewItem);

        }

        /// <summary>
        /// Collects a folder's images before descending into its subfolders, so dropping A, which
        /// holds a.jpg and subfolder B with b.png, yields A\a.jpg and then A\B\b.png.
        /// </summary>
        private static void recurciveDirectoryImagesSearch(string path, List<string> files)
        {
            string[] subDirectories = Directory.GetDirectories(path);
            var items = Directory.GetFiles(path).Where(x => ImagesHelper.IsImage(x));
            foreach (var item in items)
            {
                files.Add(item);
            }
            foreach (var subDirectory in subDirectories)
            {
                recurciveDirectoryImagesSearch(subDirectory, files);
            }
        }
    }
}
