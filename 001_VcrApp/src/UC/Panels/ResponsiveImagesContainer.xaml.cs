/*
 * Shows an ordered, bindable list of image previews that can be filled from stored image entries,
 * changed by drag and drop, and written back as ordered entries. Images is the collection behind
 * ImagesListView. GetImages and SyncWith change it in place, while FillContainer swaps in a new
 * collection and rebinds the view. Both SaveImages overloads read Images in display order and
 * rewrite their target list so that its contents and Order values match the on-screen sequence.
 * Previews are matched to entries by a name built from LocalId and vehicle_id, or by those two
 * values directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using VcrApp.Code;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.Code.Helpers;
using VcrApp.UC.Primitives;
using VcrLocalization.Localization;
using VcrUtilsLib.Helpers.Optimization;
using VcrUtilsLib.LogsController;
using VcrApp.Entities.ReportEntities;

namespace VcrApp.UC.Panels
{
	/// <summary>
	/// Interaction logic for ResponsiveImagesContainer.xaml
	/// </summary>
	public partial class ResponsiveImagesContainer : UserControl, ILocalizeable
	{
		#region Имейджи
		/// <summary>
		/// Backing list of ImagesListView. Replacing the object needs ItemsSource reset, as
		/// FillContainer does, or the view keeps showing the old collection.
		/// </summary>
		public ObservableCollection<ImagePreviewItem> Images;
		#endregion

		#region Поддержка ориентации

		public enum ContainerOrientation
		{
			Horisontal,
			Vertical
		}

		/// <summary>
		/// Horizontal turns vertical scrolling off and shows the horizontal bar, and Vertical does
		/// the reverse, so only one axis scrolls. The setter touches ImagesListView, so it works
		/// only after InitializeComponent.
		/// </summary>
		public ContainerOrientation Orientation
		{
			get { return _orientation; }
			set
			{
				_orientation = value;
				
				if(_orientation == ContainerOrientation.Horisontal)
				{
					ScrollViewer.SetVerticalScrollBarVisibility(ImagesListView, ScrollBarVisibility.Disabled);
					ScrollViewer.SetHorizontalScrollBarVisibility(ImagesListView, ScrollBarVisibility.Visible);
				}
				else
				{
					ScrollViewer.SetVerticalScrollBarVisibility(ImagesListView, ScrollBarVisibility.Visible);
					ScrollViewer.SetHorizontalScrollBarVisibility(ImagesListView, ScrollBarVisibility.Disabled);
				}
			}
		}

		/// <summary>
		/// The getter reads this field, but writing the field directly skips the scrollbar update.
		/// </summary>
		public ContainerOrientation _orientation;

		#endregion

		public ResponsiveImagesContainer()
		{
			InitializeComponent();

			// Binding here lets later Adds and Removes on Images show up in the list with no
			// further setup.
			Images = new ObservableCollection<ImagePreviewItem>();
			ImagesListView.ItemsSource = Images;
		}

		#region Локализация
		public void LocalizeStrings()
		{
			DragAndDropTextBlock.Content = LocalizationController.Translate(LocalizedContentConfig.DragImagesToUploadLabel);
			ImagesCounterLabel.Content = LocalizationController.Translate(LocalizedContentConfig.ImagesCounterLabel);
		}
		#endregion

        /// <summary>
        /// Replaces the contents with previews for the given entries, in the entries' order. Clear
        /// and each Add go through the Dispatcher, so the method can be called off the UI thread.
        /// Any exception is logged and then rethrown.
        /// </summary>
        public void GetImages(IEnumerable<ImageEntry> imageEntries)
        {
            try
            {
                Dispatcher.Invoke(() => Images.Clear());

                var imageNames = imageEntries.Select(x => ImagesHelper.CreateName(x.LocalId, x.vehicle_id)).ToList();
                var imagesPaths = imageNames.Select(ImagesHelper.BuildPath).ToArray();

                // Any container other than the uploader's reuses the uploader's existing preview
                // items instead of building new ones, and entries with no preview there are left
                // out. Sorting by IndexOf keeps the entry order: names [b, a] with uploader items
                // [a, b] give [b, a].
                if (WindowsController.ReportEditor.ImageGallery.ImageUploader.ResponsiveImagesContainer != this)
                {
                    foreach (var imagePreviewItem in WindowsController.ReportEditor.ImageGallery.ImageUploader.ResponsiveImagesContainer.Images.Where(x => imageNames.Contains(x.Name))
                        .OrderBy(x => imageNames.IndexOf(x.Name)).ToList())
                    {
                        Dispatcher.Invoke(() => Images.Add(imagePreviewItem));
                    }
                }
                else
                {
                    // The uploader's own container builds a fresh preview from each file path.
                    var alreadyExistedImages = imagesPaths.Select(y => new ImagePreviewItem(y, this)).ToList();
                    foreach (var imagePreviewItem in alreadyExistedImages)
                    {
                        Dispatcher.Invoke(() => Images.Add(imagePreviewItem));
                    }
                }
            }
            catch (Exception ex)
            {
                LogsController.Write(GetType(), ex);
                throw;
            }
        }

	    /// <summary>
	    /// Keeps only the items whose Source equals none in alreadyContained, compared exactly. For
	    /// example, images [x, y, z] with alreadyContained [y] yield [x, z].
	    /// </summary>
	    public void FillContainer(List<ImagePreviewItem> images, List<ImagePreviewItem> alreadyContained)
		{
			Images = new ObservableCollection<ImagePreviewItem>(images.Where(x => alreadyContained.Count(y => x.Source == y.Source) == 0));
			ImagesListView.ItemsSource = Images;

			return;
		}

		#region Drag and Drop

		private void ImagesListView_OnMouseMove(object sender, MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// A drag starts only while the left button is held, at a point measured relative to
			// this control.
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				var point = e.GetPosition(this);
				DragAndDropController.Take(this, point);
			}
		}

		/// <summary>
		/// A drop on the list and a drop on the drag hint label both go to the same insert into
		/// ImagesListView.
		/// </summary>
		private void ImagesListView_OnDrop(object sender, DragEventArgs e)
		{
			DragAndDropController.Insert(this, ImagesListView, e);
		}

		private void TextBlock_OnDrop(object sender, DragEventArgs e)
		{
			DragAndDropController.Insert(this, ImagesListView, e);
		}
		#endregion

		private void ImagesListBox_OnKeyDown(object sender, KeyEventArgs e)
		{
		}

		public int ImagesCount
		{
			get { return (int) GetValue(ImagesCountProperty); }
			set { SetValue(ImagesCountProperty, value); }
		}

		/// <summary>
		/// Defaults to 0.
		/// </summary>
		public static readonly DependencyProperty ImagesCountProperty =
			DependencyProperty.Register("ImagesCountProperty", typeof (int), typeof (ResponsiveImagesContainer), new PropertyMetadata(0));

		/// <summary>
		/// For each item in toList, removes the first item in Images whose Source matches it,
		/// ignoring case. Any further duplicates in Images stay.
		/// </summary>
		public void SyncWith(ICollection<ImagePreviewItem> toList)
		{
			foreach (var imagePreviewItem in toList)
			{
				var maybeInContainer =
					Images.FirstOrDefault(x => StringsHelper.AreEqualInLowCase(x.Source, imagePreviewItem.Source));

				if (maybeInContainer != null)
				{
					Images.Remove(maybeInContainer);
				}
			}
		}

        /// <summary>
        /// Rewrites imageEntries to mirror Images. Matched entries get their index as Order,
        /// unmatched previews get new entries, and entries with no preview are dropped. For
        /// example, Images [B, A] with entries [A, C] gives [B (new, Order 0), A (Order 1)].
        /// </summary>
        public void SaveImages(List<ImageEntry> imageEntries)
        {
            var newImageEntries = new List<ImageEntry>();
            var imageContainers = Images;

            for (long i = 0; i < imageContainers.Count; i++)
            {
                var imageContainer = imageContainers[(int) i];
                var maybeAlreadyHave = imageEntries.FirstOrDefault(x => StringsHelper.AreEqualInLowCase(ImagesHelper.CreateName(x.LocalId, x.vehicle_id), imageContainer.Name));

                if (maybeAlreadyHave != null)
                {
                    maybeAlreadyHave.Order = i;
                }
                else
                {
                    // long.Parse throws if the preview's vehicle_id is not numeric. Entries
                    // created here start with an empty GlobalId.
                    maybeAlreadyHave = new ImageEntry
                    {
                        GlobalId = string.Empty,
                        LocalId = imageContainer.LocalId,
                        vehicle_id = long.Parse(imageContainer.vehicle_id),
                        VehicleId = ContentController.ReportsController.CurrentReport.Vehicle.id,
                        Order = i
                    };
                }

                newImageEntries.Add(maybeAlreadyHave);
            }

            // The caller's list is cleared and refilled rather than replaced, so whoever holds
            // that list sees the new contents.
            imageEntries.Clear();
            imageEntries.AddRange(newImageEntries);
        }

        /// <summary>
        /// Does the same rebuild for an owner's relation list of type T. Existing relations,
        /// matched by LocalId ignoring case and by vehicle_id as text, only get a new Order. Every
        /// other preview gets a relation to an image entry that is found in, or added to, the
        /// current report's vehicle. The owner must be an O, or the cast throws.
        /// </summary>
        public void SaveImages<T, O, IDT>(object owner)
		where T : IImageRelationContainer<O, IDT>, new()
		where O : IImagesContainingEntity<T>
		{
			var ownerCasted = ((O)owner);
			var alreadyHaveSaved = ownerCasted.ImagesEntries.ToList();
			var updated = new List<T>();
			
			for (long i = 0; i < Images.Count; i++)
			{
				var imageContainer = Images[(int) i];

				var maybeAlreadyHave =
					alreadyHaveSaved.FirstOrDefault(
						x => StringsHelper.AreEqualInLowCase(x.ImageEntry.LocalId, imageContainer.LocalId) && x.ImageEntry.vehicle_id.ToString() == imageContainer.vehicle_id);
				
				if (maybeAlreadyHave != null)
				{
					maybeAlreadyHave.Order = i;
				}
				else
				{
					var currentReport = ContentController.ReportsController.CurrentReport;
					
					//Create image entry
					var imageEntry = currentReport.Vehicle.ImageEntries
						.FirstOrDefault(
							x => StringsHelper.AreEqualInLowCase(x.LocalId, imageContainer.LocalId) && x.vehicle_id.ToString() == imageContainer.vehicle_id);

					// A new entry goes to the end of the vehicle's list, with Order equal to the
					// count before adding, so with 3 entries it gets 3.
					if (imageEntry == null)
					{
						var vehicleId = long.Parse(imageContainer.vehicle_id);
						imageEntry = new ImageEntry
							{
								GlobalId = string.Empty,
								LocalId = imageContainer.LocalId,
								vehicle_id = vehicleId,																																	
								VehicleId = currentReport.VehicleId,
								Order = currentReport.Vehicle.ImageEntries.Count
							};

						currentReport.Vehicle.ImageEntries.Add(imageEntry);
					}

					var t = default(T) != null ? default(T) : new T(); //Binded with current Image Entry

					// The relation ties the found or created entry to the owner at its display
					// position.
					t.ImageEntry = imageEntry;
					t.Owner = ownerCasted;
					t.Order = i;
					
					//Add as new
					maybeAlreadyHave = t;
				}


				//(чтобы не использовать ортодоксальный метод с доп. переменной)
				updated.Add(maybeAlreadyHave);
			}

			// The owner's collection is cleared and refilled in display order, which drops
			// relations whose image is no longer shown.
			alreadyHaveSaved.Clear();
			ownerCasted.ImagesEntries.Clear();
			updated.ForEach(z => ownerCasted.ImagesEntries.Add(z));
		}
	}
}
