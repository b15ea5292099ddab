/*
 * Imports image files into a gallery on a background worker while a progress window owned by the
 * report editor is shown. AddImagesAsync starts the worker, and its DoWork runs AddImages.
 * AddImages opens the window and wires the handlers through viewProgress, then adds each preview
 * through the container's dispatcher. The finish handler closes the window whether the import
 * completes, fails or is aborted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.UC;
using VcrApp.UC.Panels;
using VcrApp.Windows;
using VcrLocalization.Localization;
using VcrUtilsLib;
using VcrUtilsLib.LogsController;

namespace VcrApp.Code.Helpers
{
    public class ImagesAddingHelper
    {
        public EventHandler OnImagesAddingFinished { get; set; }
        public EventHandler<ProgressChangedEventArgs> OnImageAdded { get; set; }
        public AbortableBackgroundWorker AbortableBackgroundWorker { get; set; }
        public ImagesAddingWindow ImagesAddingWindow { get; set; }

        /// <summary>
        /// AbortableBackgroundWorker is null until AddImagesAsync has run.
        /// </summary>
        public void Cancel()
        {
            AbortableBackgroundWorker.Abort();
        }

        /// <summary>
        /// Runs on the worker thread, so each gallery or window change goes through
        /// Dispatcher.Invoke, which blocks until the UI thread has applied it. The preview itself
        /// is built on the worker thread.
        /// </summary>
        public void AddImages(List<string> imagesFiles, ResponsiveImagesContainer destinationContainer)
        {
            var images = destinationContainer.Images;
            ImageUploader imageUploader = WindowsController.ReportEditor.ImageGallery.ImageUploader;
            List<ImagePreviewItem> addedList = new List<ImagePreviewItem>();
            viewProgress(destinationContainer);
            try
            {
                for (int i = 0; i < imagesFiles.Count; i++)
                {
                    string nextFile = imagesFiles[i];
                    ImagePreviewItem preview = ImagesHelper.CreateImagePreviewItem(nextFile, destinationContainer);
                    destinationContainer.Dispatcher.Invoke(new Action(() =>
                    {
                        destinationContainer.Images.Add(preview);
                    }));
                    addedList.Add(preview);
                    // Uses the zero-based index, so four files report 0, 25, 50 and 75, and 100 is
                    // never reported.
                    double progress = Math.Round((100.0 * i) / imagesFiles.Count);
                    imageAdded(images, progress);
                }

                if (images != imageUploader.ResponsiveImagesContainer.Images)
                {
                    foreach (var preview in addedList)
                    {
                        imageUploader.AddToBuffer(preview);
                    }
                }
            }
            catch (ThreadAbortException)
            {
                Console.WriteLine("images adding aborted");
            }
            catch (Exception exception)
            {
                LogsController.Write(typeof(FilesDropHelper), exception);
            }
            finally
            {
                imagesAddingFinished(destinationContainer);
            }
        }

        /// <summary>
        /// Must run before the first progress report. It shows the window synchronously on the UI
        /// thread, then subscribes handlers that update and close it. Both handlers skip their work
        /// while ImagesAddingWindow is null.
        /// </summary>
        private void viewProgress(ResponsiveImagesContainer destinationContainer)
        {
            destinationContainer.Dispatcher.Invoke(new Action(() =>
            {
                ImagesAddingWindow = new ImagesAddingWindow();
                ImagesAddingWindow.Owner = WindowsController.ReportEditor;
                ImagesAddingWindow.Show();
            }));

            OnImageAdded += (o, args) =>
            {
                {
                    if (ImagesAddingWindow != null)
                    {
                        try
                        {
                            destinationContainer.Dispatcher.Invoke(new Action(() =>
                            {
                                ImagesAddingWindow.ProgressBarExt.SetProgress(args.ProgressPercentage, LocalizationController.Translate(LocalizedContentConfig.Processing));
                            }));
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                }
            };

            OnImagesAddingFinished += (sender, args) =>
            {
                if (ImagesAddingWindow != null)
                {
                    destinationContainer.Dispatcher.Invoke(new Action(() =>
                    {
                        ImagesAddingWindow.Close();
                    }));
                }
            };
        }

        /// <summary>
        /// Passes the gallery's image collection as both sender and user state, casting the rounded
        /// percentage to int.
        /// </summary>
        private void imageAdded(object sender, double progress)
        {
            if (OnImageAdded != null)
            {
                OnImageAdded(sender, new ProgressChangedEventArgs((int) progress, sender));
            }
        }

        private void imagesAddingFinished(object sender)
        {
            if (OnImagesAddingFinished != null)
            {
                OnImagesAddingFinished(sender, new EventArgs());
            }
        }

        public void AddImagesAsync(List<string> filenames, ResponsiveImagesContainer responsiveImagesContainer)
        {
            AbortableBackgroundWorker = new AbortableBackgroundWorker();
            AbortableBackgroundWorker.DoWork += (o, eventArgs) => { this.AddImages(filenames, responsiveImagesContainer); };
            AbortableBackgroundWorker.RunWorkerCompleted += AbortableBackgroundWorkerOnRunWorkerCompleted;
            AbortableBackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Error is non-null only when DoWork threw. The exception goes to the log and its message
        /// to the inventory controller's log.
        /// </summary>
        private void AbortableBackgroundWorkerOnRunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            if (runWorkerCompletedEventArgs.Error != null)
            {
                var exception = runWorkerCompletedEventArgs.Error;
                LogsController.Write(GetType(), exception);
                ContentController.InventoryController.ToLog(exception.Message);
            }
        }
    }
}
