/*
 * Draws half-transparent copies of the selected gallery items that follow the pointer during a
 * drag. All state is static and shared by every list. A caller sets the start point and the
 * reference control, calls CreateAdorners and AssignEvents; DragOver then shifts every adorner by
 * the pointer's distance from the start, and CleanAdorners removes them afterwards.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using VcrApp.UC.Panels;

namespace VcrApp.Code.Helpers
{
    class DragDropBehaviorHelper
    {
        private static ObservableCollection<DragAdorner> _adorners = new ObservableCollection<DragAdorner>();
        private static AdornerLayer _layer;
        /// <summary>
        /// Must be in the coordinates of _initControl, because DragOver subtracts it from positions
        /// measured against that control.
        /// </summary>
        private static Point _startPoint;
        private static Control _initControl;

        public static void SetStartPoint(Point startPoint)
        {
            _startPoint = startPoint;
        }

        public static void SetInitControl(Control initControl)
        {
            _initControl = initControl;
        }

        public static void ListViewGiveFeedBack(object sender, GiveFeedbackEventArgs e)
        {
            foreach (DragAdorner adorner in _adorners)
            {
                adorner.UpdateLayout();
            }
        }

        /// <summary>
        /// One adorner per selected item, so selecting three images gives three previews moving
        /// together.
        /// </summary>
        public static void CreateAdorners(ResponsiveImagesContainer container)
        {
            var selectedItems = container.ImagesListView.SelectedItems;
            foreach (var currentItem in selectedItems)
            {
                ListViewItem initListViewItem = getListViewItemByContent(container.ImagesListView, currentItem);
                if (initListViewItem != null)
                {
                    initialiseAdorner(initListViewItem, container);
                }
            }
        }

        /// <summary>
        /// For a ListView, ContainerFromItem already yields the ListViewItem, and FindAnchestor
        /// returns it as is because it tests the start element first.
        /// </summary>
        private static ListViewItem getListViewItemByContent(ListView listView, object currentItem)
        {
            var itemContainerGeneratorContainerFromItem = listView.ItemContainerGenerator.ContainerFromItem(currentItem);
            if (itemContainerGeneratorContainerFromItem == null)
            {
                return null;
            }
            var findedParent = FindAnchestor<ListViewItem>(itemContainerGeneratorContainerFromItem);
            return findedParent;
        }

        public static void AssignEvents(Control container)
        {
            container.DragOver += ListViewDragOver;
        }

        public static void UnassignEvents(Control container)
        {
            container.DragOver -= ListViewDragOver;
        }

        public static void CleanAdorners(ResponsiveImagesContainer container)
        {
            if (_adorners != null && _adorners.Count > 0)
            {
                foreach (DragAdorner i in _adorners)
                {
                    AdornerLayer.GetAdornerLayer(container.ImagesListView).Remove(i);
                }
                _adorners.Clear();
            }
        }

        /// <summary>
        /// The VisualBrush paints the live item at its rendered size, so the preview mirrors its
        /// current look. The adorner is placed in the layer found for the whole container, not the
        /// list view.
        /// </summary>
        public static void initialiseAdorner(ListViewItem listViewItem, ResponsiveImagesContainer container)
        {
            var myBrush = new VisualBrush(listViewItem);
            var adorner = new DragAdorner(listViewItem, listViewItem.RenderSize, myBrush);
            adorner.Opacity = 0.5;
            _layer = AdornerLayer.GetAdornerLayer(container);
            _adorners.Add(adorner);
            _layer.Add(adorner);
        }

        private static void ListViewDragEnter(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent("myFormat") || sender == e.Source)
            {
                e.Effects = DragDropEffects.None;
            }
        }

        private static void ListViewDragLeave(object sender, DragEventArgs e)
        {
            var parent = sender as ListView;
            if (parent != null)
            {
                Point curretP = e.GetPosition(parent);
                VisualTreeHelper.GetContentBounds(parent).Contains(curretP);
            }
        }

        /// <summary>
        /// For example, a start point of (10, 20) and a pointer at (50, 45) move every adorner 40
        /// right and 25 down. While _initControl is null, nothing moves.
        /// </summary>
        private static void ListViewDragOver(object sender, DragEventArgs args)
        {
            if (_initControl != null)
            {
                foreach (DragAdorner adorner in _adorners)
                {
                    adorner.OffsetLeft = args.GetPosition(_initControl).X - _startPoint.X;
                    adorner.OffsetTop = args.GetPosition(_initControl).Y - _startPoint.Y;
                }
            }
        }

        /// <summary>
        /// Returns the first element of type T met while walking up from current, or null once the
        /// root is passed without a match.
        /// </summary>
        private static T FindAnchestor<T>(DependencyObject current)
            where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return default(T);
        }
    }
}
