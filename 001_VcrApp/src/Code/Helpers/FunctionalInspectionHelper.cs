/*
 * Routes functional inspection actions to the inspection panel of the open report editor: removing
 * a row, inserting an empty row, and opening the image window for the grid's selected item. Each
 * call looks the panel up again, so it acts on whichever report editor is current.
 */
using VcrApp.Code.Controllers;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.Windows;

namespace VcrApp.Code.Helpers
{
    public static class FunctionalInspectionHelper
    {
		public static void Remove()
		{
			UC_FunctionalInspection functionalInspectionUiElement = WindowsController.ReportEditor.Condition.FunctionalInspection;
			functionalInspectionUiElement.RemoveRow();
		}

        public static void InsertEmptyAfter()
        {
            UC_FunctionalInspection functionalInspectionUiElement = WindowsController.ReportEditor.Condition.FunctionalInspection;
            functionalInspectionUiElement.InsertEmptyAfter();
        }

        public static void SetImageOpen()
        {
            UC_FunctionalInspection functionalInspectionUiElement = WindowsController.ReportEditor.Condition.FunctionalInspection;
            var SelectedItem = functionalInspectionUiElement.FunctionalInspectionsDataGrid.SelectedItem;
            var FunctionalInspectionImageWindow = new FunctionalInspectionImageWindowBridge(SelectedItem);
            FunctionalInspectionImageWindow.Open();
        }
    }
}
