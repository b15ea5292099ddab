/*
 * Handles drag and drop for the image list of a ResponsiveImagesContainer. Take starts a drag from
 * the list item under the pointer: it selects the item, attaches adorners and window handlers, and
 * runs a blocking Move drag that carries the source list view under "Sender". The handlers and
 * adorners are removed after DoDragDrop returns. Insert handles a drop, processing file drops on a
 * background task and passing other drops to the preview-item helper, and in both cases it marks
 * the report dirty. Exceptions in both methods are logged and not rethrown.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using VcrApp.Code.Helpers;
using VcrApp.UC.Panels;
using VcrUtilsLib.Helpers.MVVC;
using VcrUtilsLib.LogsController;

namespace VcrApp.Code
{
    public class DragAndDropController
    {
        public static void Take(ResponsiveImagesContainer container, Point startPoint)
        {
            try
            {
                DragDropBehaviorHelper.SetInitControl(container.ImagesListView);
                DragDropBehaviorHelper.SetStartPoint(startPoint);

                // The hit test at the start point, followed by the ancestor search, finds the
                // enclosing ListViewItem, and a press outside any item stops here.
                var obj = container.InputHitTest(startPoint);
                var parentItem = obj as DependencyObject;
                var listItem = ChildsHelper.FindAnchestor<ListViewItem>(parentItem);
                if (listItem == null)
                {
                    return;
                }
                listItem.IsSelected = true;

                var parentWindow = ChildsHelper.FindAnchestor<Window>(container);

                DragDropBehaviorHelper.CreateAdorners(container);
                DragDropBehaviorHelper.AssignEvents(parentWindow);

                var dataObject = new DataObject("myFormat");
                dataObject.SetData("Sender", container.ImagesListView);

                // DoDragDrop blocks until the drop completes or is cancelled, so the cleanup below
                // runs only after the drag ends.
                DragDrop.DoDragDrop(container.ImagesListView, dataObject, DragDropEffects.Move);

                DragDropBehaviorHelper.UnassignEvents(parentWindow);
                DragDropBehaviorHelper.CleanAdorners(container);
            }
            catch (Exception e)
            {
                 LogsController.Write(typeof(DragAndDropController), e);
            }
        }

        public static void Insert(ResponsiveImagesContainer destination, ListView initializedImagesListView, DragEventArgs dragEventArgs)
        {
            try
            {
                if (dragEventArgs.Data.GetDataPresent("FileName"))
                {
                    // The file drop runs on a task, so SetDirty below runs at once. Exceptions
                    // thrown inside the task are not caught by this catch.
                    Task.Factory.StartNew(() => FilesDropHelper.DropFiles(destination, dragEventArgs));
                }
                else
                {
                    PreviewItemsDropHelper.DropPreviewItems(destination, initializedImagesListView, dragEventArgs);
                }
                Controllers.ContentController.ReportsController.SetDirty();
            }
            catch (Exception e)
            {
                 LogsController.Write(typeof(DragAndDropController), e);
            }
        }
    }
}
