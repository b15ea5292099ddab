/*
 * Static entry points acting on the report keys control of the report editor window reached
 * through WindowsController: removing a row, inserting an empty row after, and opening the image
 * window for the selected grid row.
 */
using VcrApp.Code.Controllers;
using VcrApp.Windows;

namespace VcrApp.Code.Helpers
{
	public static class ReportKeysHelper
	{
		public static void Remove()
		{
			var reportKeysControl = WindowsController.ReportEditor.Condition.ReportKeys;

			reportKeysControl.RemoveRow();
		}
		public static void InsertEmptyAfter()
		{
			var reportKeysControl = WindowsController.ReportEditor.Condition.ReportKeys;

			reportKeysControl.InsertEmptyAfter();
		}
		public static void SetImageOpen()
		{
			var selectedItem = WindowsController.ReportEditor.Condition.ReportKeys.ReportKeysDataGrid.SelectedItem;
			var window = new ReportKeyImageWindowBridge(selectedItem);
			window.Open();
		}
	}
}
