/*
 * Moves the selected image preview items from a dragged-from ListView into a destination image
 * collection on drop. DropPreviewItems hit-tests the drop point and pulls the selected items out
 * of the sender's collection in list order. It then inserts them before or after the image under
 * the cursor, or at the end when no image is hit. Images are matched by comparing their bitmap
 * URIs as absolute URIs, ignoring case. The drag data must carry the source ListView under the
 * "Sender" key.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using VcrApp.Code.Containers;
using VcrApp.UC.Panels;

namespace VcrApp.Code.Helpers
{
	public static class PreviewItemsDropHelper
	{
		public static void DropPreviewItems(ResponsiveImagesContainer destination, ListView initializedImagesListView, DragEventArgs dragEventArgs)
		{
			var destinationCollection = destination.Images;
			var position = dragEventArgs.GetPosition(initializedImagesListView);
			var inputElement = initializedImagesListView.InputHitTest(position);
			var senderListView = dragEventArgs.Data.GetData("Sender") as ListView;
			var insertDestinationElementAsImage = inputElement as Image;
			// A drop within the same list onto empty space returns early, so items are not removed
			// and re-appended at the end.
			if (senderListView == initializedImagesListView && insertDestinationElementAsImage == null)
			{
				return;
			}
			var bufferCollection = extractItems(senderListView, insertDestinationElementAsImage);
			insertItems(bufferCollection, destinationCollection, initializedImagesListView, dragEventArgs);
			bufferCollection.Clear();
			// Holding Ctrl reports All as the effect, otherwise Move, but the items have already
			// been taken from the sender in both cases.
			dragEventArgs.Effects = dragEventArgs.KeyStates.HasFlag(DragDropKeyStates.ControlKey) ? DragDropEffects.All : DragDropEffects.Move;
			dragEventArgs.Handled = true;
		}

		private static ObservableCollection<ImagePreviewItem> extractItems(ListView senderListView, Image insertionImage)
		{
			var senderCollection = senderListView.ItemsSource as ObservableCollection<ImagePreviewItem>;
			var selected = senderListView.SelectedItems;
			var count = selected.Count;
			var dictionary = new System.Collections.Generic.Dictionary<int, ImagePreviewItem>();
			// Items are keyed by their position in the sender list so they can be ordered by list
			// index rather than by selection order.
			for (var i = count - 1; i >= 0; i--)
			{
				var item = selected[i];
				var index = senderListView.Items.IndexOf(item);
				dictionary.Add(index, item as ImagePreviewItem);
			}
			// The list is in descending index order because insertItems walks the buffer from its
			// end, which restores ascending list order.
			var listOfExtracted = dictionary.OrderByDescending(x => x.Key).Select(x => x.Value).ToList();
			if (insertionImage != null)
			{
				var bitmap = insertionImage.Source as BitmapImage;
				// Dropping onto one of the dragged images empties the list, so nothing is removed
				// or inserted.
				if (listOfExtracted.Any(x => 0 == Uri.Compare(x.Image.UriSource, bitmap.UriSource, UriComponents.AbsoluteUri, UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase)))
				{
					listOfExtracted.Clear();
				}
			}
			foreach (var li in listOfExtracted)
			{
				senderCollection.Remove(li);
			}

			var buffer = new ObservableCollection<ImagePreviewItem>(listOfExtracted);
			return buffer;
		}
		private static int getOffset(IInputElement inputElement, Image insertDestinationElementAsImage, DragEventArgs dragEventArgs)
		{
			var offset = 0;
			var xposition = Convert.ToInt32(dragEventArgs.GetPosition(inputElement).X);
			// A cursor past half the image Width inserts after it; with Width 100 the center is
			// 50, so x = 70 gives offset 1.
			var imageCenterXposition = Convert.ToInt32(insertDestinationElementAsImage.Width / 2.0);
			if (xposition > imageCenterXposition)
			{
				offset = 1;
			}
			return offset;
		}
		private static int getDestinationIndex(ObservableCollection<ImagePreviewItem> destinationCollection, Image insertDestinationElementAsImage)
		{
			// Count is kept, meaning append, when no item's URI matches the target image.
			var index = destinationCollection.Count;

			for (var i = 0; i < destinationCollection.Count; i++)
			{
				var item = destinationCollection[i].Image;
				var image = insertDestinationElementAsImage.Source as BitmapImage;

				if (Uri.Compare(item.UriSource, image.UriSource, UriComponents.AbsoluteUri, UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase) == 0)
				{
					index = i;
					break;
				}
			}
			return index;
		}
		private static void insertItems(ObservableCollection<ImagePreviewItem> bufferCollection, ObservableCollection<ImagePreviewItem> destinationCollection, ListView initializedImagesListview, DragEventArgs dragEventArgs)
		{
			var index = destinationCollection.Count;
			var offset = 0;
			var position = dragEventArgs.GetPosition(initializedImagesListview);
			var inputElement = initializedImagesListview.InputHitTest(position);
			var insertDestinationElementAsImage = inputElement as Image;
			if (insertDestinationElementAsImage != null)
			{
				offset = getOffset(inputElement, insertDestinationElementAsImage, dragEventArgs);
				// This index is computed after extractItems has removed the dragged items, so when
				// sender and destination share a collection it refers to the shortened list.
				index = getDestinationIndex(destinationCollection, insertDestinationElementAsImage);
			}

			// For index 2, offset 1 and a buffer [item5, item3, item1], item1 goes to 3, item3 to
			// 4 and item5 to 5.
			var lengthDecrement = bufferCollection.Count - 1;
			for (var i = lengthDecrement; i >= 0; i--)
			{
				var bufferIndex = lengthDecrement - i;
				var itemIndex = index + offset + bufferIndex;
				destinationCollection.Insert(itemIndex, bufferCollection[i]);
			}
		}
	}
}
