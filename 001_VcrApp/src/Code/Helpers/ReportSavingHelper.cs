/*
 * Saves an edited report by first pushing the editor's values into it, then marking its vehicle as
 * edited and handing it to the main model for storage. The storage update comes last so it sees
 * data from both the responsive elements and every reportable control.
 */
using VcrApp.Code.Controllers;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC.Primitives;
using VcrApp.Windows;

namespace VcrApp.Code.Helpers
{
	internal static class ReportSavingHelper
	{
		public static void SaveReport(IReportableUserControl[] reportableUserControls, VehicleInspectionReport report)
		{
			AssignEditorDataToReport(reportableUserControls, report);
			report.Vehicle.IsEdited = true;
			ContentController.MainModel.UpdateReportOnStorage(report);
		}

		private static void AssignEditorDataToReport(IReportableUserControl[] reportableUserControls, VehicleInspectionReport report)
		{
			// Responsive editor elements are notified before the reportable controls write into
			// the report.
			assignResponsives();
			assignReportableControls(reportableUserControls, report);
		}

		private static void assignResponsives()
		{
			var responsiveElements = ContentController.ReportsController.Binder.MainInformationElementsDictionary;
			var editorInterfaceElements = ReportEditor.ReportEditorInterfaceElements;
			foreach (var currentElement in editorInterfaceElements)
			{
				// Each editor interface element is notified with the entry the binder maps to it.
				currentElement.Notify(responsiveElements[currentElement]);
			}
		}

		private static void assignReportableControls(IReportableUserControl[] reportableUserControls, VehicleInspectionReport report)
		{
			for (var i = 0; i < reportableUserControls.Length; i++)
			{
				// Each control writes its own part of the report, in array order.
				reportableUserControls[i].SaveToReport(report);
			}
		}
	}
}
