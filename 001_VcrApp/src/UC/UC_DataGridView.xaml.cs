/*
 * A WPF grid that lists inventory vehicles with 1-based row numbers and localized headers, and
 * opens the clicked vehicle's report in the editor. All the logic is in the preview mouse-down
 * handler. A click on a column header re-sorts the data view in ascending order. A click on a cell
 * of an already selected row takes a lock, checks for conflicts and closes the current editor with
 * saving. It then either loads the vehicle's existing report or creates a new one.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ContentControllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Entities;
using VcrApp.Entities.ReportEntities;
using VcrLocalization.Localization;
using VcrUtilsLib.Helpers.IO;
using VcrUtilsLib.Helpers.MVVC;

namespace VcrApp.UC
{
    /// <summary>
	/// Interaction logic for UC_DataGridView.xaml
	/// </summary>
	public partial class UC_DataGridView : UserControl
	{
		private IVehicleEntity selectedProxy;
		private int lastY;

		public UC_DataGridView()
		{
			InitializeComponent();
			PrepareStrings();
			InventoryDataGrid.LoadingRow += dg_LoadingRow;
		}

		/// <summary>
		/// Row headers count from 1, so the row at index 0 is labelled "1".
		/// </summary>
		void dg_LoadingRow(object sender, DataGridRowEventArgs e)
		{
			e.Row.Header = (e.Row.GetIndex() + 1).ToString();
		}

		/// <summary>
		/// Sets every column header and the empty-grid label from the localization table; the
		/// constructor calls it once.
		/// </summary>
		public void PrepareStrings()
		{
			ConditionColumn.Header = LocalizationController.Translate(LocalizedContentConfig.InventoryDataGridStateHeader);
			StatusColumn.Header = LocalizationController.Translate(LocalizedContentConfig.InventoryDataGridStatusHeader);
			TitleColumn.Header = LocalizationController.Translate(LocalizedContentConfig.InventoryDataGridTitleHeader);
			VinColumn.Header = LocalizationController.Translate(LocalizedContentConfig.InventoryDataGridVinHeader);
			ImagesCountColumn.Header = LocalizationController.Translate(LocalizedContentConfig.InventoryDataGridImagesHeader);
			InventoryDataGridEmptyLabel.Content = LocalizationController.Translate(LocalizedContentConfig.InventoryDataGridEmptyLabel);
		}
		
		private void InventoryDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			
		}
		
		private void InventoryDataGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		private void InventoryDataGrid_OnTouchDown(object sender, TouchEventArgs e)
		{
		}

		/// <summary>
		/// A preview handler runs before the grid handles the click itself, so row.IsSelected
		/// reflects the state before this click. A first click on a row only selects it, and a
		/// later click on that selected row opens the report.
		/// </summary>
		private void InventoryDataGrid_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// While the static flag is set, further clicks are ignored, so one click cannot start
			// a second load before the first has released the lock.
			if (InventoryController.Locked)
			{
				ConsoleHelper.WriteLine("LOCKED!");
				return;
			}
			ConsoleHelper.WriteLine("FIND CELL");
			// Each early exit before the InventoryController.Lock call clears this flag. The later
			// paths release through InventoryController.Unlock instead.
			InventoryController.Locked       = true;
			var dg                  = sender as DataGrid;
			var source              = e.MouseDevice.DirectlyOver;
			var isCell              = (source as FrameworkElement);
			var cell                = ChildsHelper.FindVisualParent<DataGridCell>(isCell);
			if (cell == null)
			{
				//НЕ НАЖАЛИ НА CELL
				InventoryController.Locked = false;
				//НАЖАЛИ НА ЗАГОЛОВОК?
				var columnHeader = ChildsHelper.FindVisualParent<DataGridColumnHeader>(isCell);
				if (columnHeader != null)
				{
					// The sort direction is always ascending, so clicking the same header again
					// does not reverse the order.
					var sort = columnHeader.Column.SortMemberPath;
					ConsoleHelper.WriteLine(sort);
					ContentController.InventoryController.RefreshSortedDataview(sort, ListSortDirection.Ascending);
					InventoryDataGrid.UpdateLayout();
				}
				ConsoleHelper.WriteLine("NO CELL");
				return;
			}
			ConsoleHelper.WriteLine("FIND ROW");
			var row                 = ChildsHelper.FindVisualParent<DataGridRow>(cell);
			if (!row.IsSelected)
			{
				ConsoleHelper.WriteLine("Not selected");
				InventoryController.Locked = false;

				return;
			}
			var item                = dg.SelectedItem;
			ConsoleHelper.WriteLine("LOCK");
			ContentController.InventoryController.Lock();

			if ( dg != null && item != null )
			{
				// The cast requires every grid item to be a VehicleProxy; any other item type
				// throws.
				var proxy = (VehicleProxy) item;
				var c     = ContentController.ConflictsResolvingController;
				// A vehicle held by the conflicts controller is only logged, and the lock is
				// released without opening it.
				if ( c.IsLocked( proxy.vehicle_id ) )
				{
                    ContentController.InventoryController.ToLog(string.Format("'{0}' {1}", proxy.Title, LocalizationController.Translate(LocalizedContentConfig.IsLockedForUpdating)));
					ContentController.InventoryController.Unlock();
					return;
				}
				ConsoleHelper.WriteLine("VEHICLE PROXY: "+proxy.ToString());
				// A false result means closing the current editor was cancelled, so the current
				// report stays open and nothing new is loaded.
				if (!UiController.CloseEditorWithSaving())
				{
					ConsoleHelper.WriteLine("CLOSE WITH SAVING IS CANCELLED");
					ContentController.InventoryController.Unlock();
					return;
				}
				if (proxy.IsHaveReport)
				{
					// The proxy claims to have a report but has no id to load it by, so an error
					// dialog is shown instead.
					if (string.IsNullOrEmpty(proxy.ReportId))
					{
						ConsoleHelper.WriteLine("IS HAVE REPORT BUT HAVE NO REPORT ID");
						ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error),
														 LocalizationController.Translate(LocalizedContentConfig.Message_ReportLoadingFailed));
						ContentController.InventoryController.Unlock();
						return;
					}
					ConsoleHelper.WriteLine("LOAD REPORT BY ID");
                    ContentController.InventoryController.ToLog(string.Format("{0} of {1}", LocalizationController.Translate(LocalizedContentConfig.Message_LoadReport), proxy.Title));
					ContentController.ReportsController.LoadReport(proxy.ReportId);
				}
				else
				{
					ConsoleHelper.WriteLine("HAVE NO REPORT. CREATE NEW");
                    ContentController.InventoryController.ToLog(string.Format("{0} for {1}", LocalizationController.Translate(LocalizedContentConfig.Message_CreateReportForVehicle), proxy.Title));
					// No existing report, so a new one is created for this vehicle.
					ContentController.ReportsController.NewReport(proxy.vehicle_id);
				}
			}
			else
				ContentController.InventoryController.Unlock();
		}

		/// <summary>
		/// SelectedIndex -1 clears the selection, and UpdateLayout applies the change immediately.
		/// </summary>
		public void Unselect()
		{
			InventoryDataGrid.SelectedIndex = -1;
			InventoryDataGrid.UpdateLayout();
		}

		private void InventoryDataGrid_OnMouseMove(object sender, MouseEventArgs e)
		{
		}

		private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
		{
		}

		private void InventoryDataGrid_OnSorting(object sender, DataGridSortingEventArgs e)
		{
		}
	}
}
