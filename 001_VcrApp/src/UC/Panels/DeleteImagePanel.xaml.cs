/*
 * Collects images dragged here from a gallery list box and deletes them only when Accept is
 * called. A drop moves the selected items out of the source list's collection into toDelete and
 * marks the report dirty. Accept then removes each queued image's references from templates and
 * report keys, drops the image from the shared image container and queues a FileDeletingCommand
 * for its file.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using VcrApp.Code.Commands;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.Code.Helpers;
using VcrApp.UC.Primitives;
using VcrLocalization.Localization;
using VcrUtilsLib.Helpers;
using VcrUtilsLib.Helpers.Optimization;
using VcrUtilsLib.LogsController;

namespace VcrApp.UC.Panels
{
    public partial class DeleteImagePanel : ILocalizeable
    {
        /// <summary>
        /// Images that a drop has taken out of their list but that are not yet deleted; the drop
        /// handler fills it and Accept reads it.
        /// </summary>
        private ObservableCollection<ImagePreviewItem> toDelete;

        public DeleteImagePanel()
        {
            InitializeComponent();
            toDelete = new ObservableCollection<ImagePreviewItem>();
        }

        private void DeleteImagePanel_OnDrop(object sender, DragEventArgs e)
        {
            // The drag source must put its ListBox in the data under "Sender" and bind it to an
            // ObservableCollection<ImagePreviewItem>; any other drop is ignored.
            var originListBox = e.Data.GetData("Sender") as ListBox;
            if (originListBox == null)
            {
                return;
            }

            var container = originListBox.ItemsSource as ObservableCollection<ImagePreviewItem>;
            if (container == null)
            {
                return;
            }

            // The selection is copied first because removing an item from the bound collection
            // also removes it from SelectedItems, which would change that collection during the
            // loop.
            ImagePreviewItem[] selected = new ImagePreviewItem[originListBox.SelectedItems.Count];
            originListBox.SelectedItems.CopyTo(selected, 0);

            foreach (ImagePreviewItem imagePreviewItem in selected)
            {
                var selectedImage = imagePreviewItem;
                if (selectedImage == null)
                {
                    // A null entry ends the handler at once: items already moved stay in toDelete,
                    // and the report is not marked dirty.
                    return;
                }

                container.Remove(selectedImage);

                toDelete.Add(selectedImage);
            }

            ContentController.ReportsController.SetDirty();
            
        }

        /// <summary>
        /// Clears the image's references in templates and report keys before removing it from the
        /// shared container, then queues the file deletion on CommandsExecutor rather than deleting
        /// the file here.
        /// </summary>
        private void Remove(ImagePreviewItem obj)
        {
            ImagesHelper.RemoveEntriesInTemplates(obj);
            ImagesHelper.RemoveEntriesInReportKeys(obj);

            WindowsController.ReportEditor.ImageGallery.ImageUploader.ResponsiveImagesContainer.Images.Remove(obj);
            CommandsExecutor.Instance.Add(new FileDeletingCommand(obj, this));
        }

        #region Implementation of ILocalizeable

        public void LocalizeStrings()
        {
            DropImageToDeleteLabel.Content = LocalizationController.Translate(LocalizedContentConfig.DragImageHereToDelete);
        }

        #endregion

        /// <summary>
        /// Performs the real deletion for every image queued by earlier drops, in the order they
        /// were dropped.
        /// </summary>
        public void Accept()
        {
            foreach (ImagePreviewItem imagePreviewItem in toDelete)
            {
                Remove(imagePreviewItem);
            }

            toDelete.Clear();
        }
    }
}
