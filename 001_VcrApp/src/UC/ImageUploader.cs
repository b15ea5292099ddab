/*
 * Manages the images attached to a report. Files picked in the dialog are filtered to images and
 * passed to an ImagesAddingHelper, which adds them asynchronously to ResponsiveImagesContainer.
 * The camera window also adds to that container, and AcceptFromBuffer moves staged items into it.
 * Dropping selected items on the delete target, or clicking delete-all, removes each item's
 * references from templates, report keys and functional inspection. It then queues a file-deleting
 * command and marks the report dirty. Helpers that are still adding images are cancelled when the
 * report closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using VcrApp.Annotations;
using VcrApp.Code;
using VcrApp.Code.Commands;
using VcrApp.Code.Configs;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Helpers;
using VcrApp.Code.Models;
using VcrApp.UC;
using VcrApp.UC.Primitives;
using VcrApp.Windows;
using VcrUtilsLib.Helpers.IO;

namespace VcrApp.UC
{
    /// <summary>
    /// Interaction logic for ImageUploader.xaml
    /// </summary>
    public partial class ImageUploader : UserControl, ILocalizeable
    {
        private int startedIndex;

        public ObservableCollection<ImagePreviewItem> ImagesUploadingBuffer { get; set; }

        public EventHandler<ProgressChangedEventArgs> OnImageAdded { get; set; }


        private OpenFileDialog openFileDialog = new OpenFileDialog();
        /// <summary>
        /// Holds every helper started by UploadImagesClick, so that the ReportClosing handler can
        /// cancel them all and then empty the list.
        /// </summary>
        private readonly List<ImagesAddingHelper> addingHelpers = new List<ImagesAddingHelper>();
        /// <summary>
        /// Ensures the ReportClosing handler is attached only once. It is attached on the first
        /// upload and never detached.
        /// </summary>
        private bool reportClosingSubscribed;
        public ImageUploader()
        {
            InitializeComponent();
            ImagesUploadingBuffer = new ObservableCollection<ImagePreviewItem>();
            this.openFileDialog.Multiselect = true;
            this.openFileDialog.Filter = "All Image Files | *.*";
            LocalizeStrings();
            // Device availability is checked only here, in the constructor, so a camera connected
            // later does not enable the button.
            TakeAPictureButton.IsEnabled = WpfCap.DevicesManager.Instance.Devices.Length > 0;
        }

        /// <summary>
        /// Используется для добавления изображения в ImageUploader.Сохранение в базе
        /// происходит только при сохранении репорта, что не всегда удобно.
        /// </summary>
        /// <param name="item"></param>
        public void AddToBuffer(ImagePreviewItem item)
        {
            ImagesUploadingBuffer.Add(item);
        }

        /// <summary>
        /// Items are appended in buffer order and the buffer is then emptied, so a second call adds
        /// nothing.
        /// </summary>
        public void AcceptFromBuffer()
        {
            foreach (var imagePreviewItem in ImagesUploadingBuffer)
            {
                ResponsiveImagesContainer.Images.Add(imagePreviewItem);
            }
            ImagesUploadingBuffer.Clear();
        }

        public void LocalizeStrings()
        {
            DragImageToRemoveTextBox.Text = VcrLocalization.Localization.LocalizationController.Translate(VcrLocalization.Localization.LocalizedContentConfig.DragImageHereToDelete);
            AddImagesButtonTextBlock.Text = VcrLocalization.Localization.LocalizationController.Translate(VcrLocalization.Localization.LocalizedContentConfig.AddImagesButton);
            RemoveImagesButtonTextBlock.Text = VcrLocalization.Localization.LocalizationController.Translate(VcrLocalization.Localization.LocalizedContentConfig.DeleteAllImagesButton);
            TakeAPicButtonTextBlock.Text = VcrLocalization.Localization.LocalizationController.Translate(VcrLocalization.Localization.LocalizedContentConfig.TakeAPictureButton);
        }

        private void  DropImageToDelete(object sender, DragEventArgs e)
        {
            // Only drops that carry the source ListBox under the "Sender" key are handled; any
            // other drop is ignored.
            var senderList = e.Data.GetData("Sender") as ListBox;
            if (senderList == null)
            {
                return;
            }
            var collection = senderList.ItemsSource as ObservableCollection<ImagePreviewItem>;
            // The selection is copied into an array first, because removing items from the
            // collection changes SelectedItems during the loop.
            var list = new ImagePreviewItem[senderList.SelectedItems.Count];
            senderList.SelectedItems.CopyTo(list, 0);
            foreach (var selectedItem in list)
            {
                var item = selectedItem;
                // A null entry ends the method at once, so the remaining selected items stay and
                // SetDirty is not reached.
                if (item == null)
                {
                    return;
                }
                collection.Remove(item);
                Remove(item);
            }
            ContentController.ReportsController.SetDirty();
        }

        /// <summary>
        /// References to the image are cleared from templates, report keys and functional
        /// inspection before it leaves the container. The file itself is not deleted here; a
        /// FileDeletingCommand is queued on the shared CommandsExecutor.
        /// </summary>
        private void Remove(ImagePreviewItem obj)
        {
            ImagesHelper.RemoveEntriesInTemplates(obj);
            ImagesHelper.RemoveEntriesInReportKeys(obj);
            ImagesHelper.RemoveEntriesInFunctionalInspection(obj);
            ResponsiveImagesContainer.Images.Remove(obj);

            CommandsExecutor.Instance.Add(new FileDeletingCommand(obj, this));
            ContentController.ReportsController.SetDirty();
        }

        private void DeleteAllClick(object sender, RoutedEventArgs e)
        {
            // A snapshot is taken because Remove deletes from Images, which would shift the
            // indexes while looping over the live collection.
            var deletingList = new List<ImagePreviewItem>();
            for (int i = 0; i < ResponsiveImagesContainer.Images.Count; i++)
            {
                deletingList.Add(ResponsiveImagesContainer.Images[i]); 
            }
            deletingList.ForEach(Remove);
            // Clearing runs through the dispatcher afterwards and empties whatever is still in the
            // collection.
            this.Dispatcher.Invoke(new Action(ResponsiveImagesContainer.Images.Clear));
        }

        protected void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // While the left button is held, a drag starts from the pointer position relative to
            // the images list view.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var point = e.GetPosition(ResponsiveImagesContainer.ImagesListView);
                DragAndDropController.Take(ResponsiveImagesContainer, point);
            }                
        }

        public void UploadImagesClick(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns a nullable bool; GetValueOrDefault treats null as false, the same
            // as a cancel.
            if (this.openFileDialog.ShowDialog(WindowsController.ReportEditor).GetValueOrDefault())
            {
                // Non-image files are dropped without notice. If none are left, a helper is still
                // created and started with an empty list.
                var newFiles = openFileDialog.FileNames.Where((x) => ImagesHelper.IsImage(x)).ToList();
                var helper = new ImagesAddingHelper();
                if (!reportClosingSubscribed)
                {
                    // The handler captures addingHelpers, cancels every pending helper and then
                    // clears the list, so finished helpers do not pile up across reports.
                    ContentController.ReportsController.ReportClosing += (o, args) =>
                    {
                        foreach (var addingHelper in addingHelpers)
                        {
                            addingHelper.Cancel();
                        }
                        addingHelpers.Clear();
                    };
                    reportClosingSubscribed = true;
                }
                addingHelpers.Add(helper);
                helper.AddImagesAsync(newFiles, ResponsiveImagesContainer);          
            }
        }

        public void Clear()
        {
            this.ResponsiveImagesContainer.Images.Clear();
        }

        void TakeAPictureClick(object sender, RoutedEventArgs e)
        {
            // The camera window writes into the same container and collection, and it is shown
            // modally over the report editor.
            var camWindow = new CameraWindow()
            {
                Container = this.ResponsiveImagesContainer,
                Collection = this.ResponsiveImagesContainer.Images,
            };

            camWindow.Owner = WindowsController.ReportEditor;
            camWindow.ShowDialog();

        }

        void imageAdded(double percentage)
        {
            if (OnImageAdded != null)               
                OnImageAdded(this, new ProgressChangedEventArgs((int)percentage, null));
        }
    }
}
