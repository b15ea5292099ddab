/*
 * A toolbar panel for the inventory view whose button clicks hand work to shared static
 * controllers and windows. Button labels are filled from the translation lookup when the panel is
 * built. The new-report and accept buttons first ask the UI controller to close the editor with
 * saving, and do nothing more if that returns false. Refresh rebuilds the shown list from the full
 * vehicle list, and relogin deals with an open report editor before showing the main window
 * modally.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ContentControllers;
using VcrApp.UC.Primitives;
using VcrLocalization.Localization;
using VcrApp.Windows.ServiceWindows;
using VcrUtilsLib.Helpers.Device;

namespace VcrApp.UC.Panels
{
	/// <summary>
	/// Interaction logic for InventoryButtonsPanel.xaml
	/// </summary>
	public partial class InventoryButtonsPanel : UserControl, ILocalizeable
	{
		public InventoryButtonsPanel()
		{
			InitializeComponent();

			// Runs after InitializeComponent so that the named TextBlocks already exist when their
			// text is set.
			LocalizeStrings();
		}

		/// <summary>
		/// Each label is set by translating its configured key, so calling this again replaces
		/// every label with the current translation.
		/// </summary>
		public void LocalizeStrings()
		{
			NewReporTextBlock.Text = LocalizationController.Translate(LocalizedContentConfig.InventoryNewReport);
			AcceptTextBlock.Text = LocalizationController.Translate(LocalizedContentConfig.InventoryAccept);
			RefreshTextBlock.Text = LocalizationController.Translate(LocalizedContentConfig.InventoryStatusPanelRefreshViewLabel);
			ReloginTextBlock.Text = LocalizationController.Translate(LocalizedContentConfig.InventoryChangeUserLabel);
			AboutTextBlock.Text = LocalizationController.Translate(LocalizedContentConfig.AboutTitle);
		}

		private void newReportButtonClick(object sender, RoutedEventArgs e)
		{
			if (!UiController.CloseEditorWithSaving())
			{
				return;
			}
			ContentController.InventoryController.Lock();
			ContentController.InventoryController.ToLog(LocalizationController.Translate(LocalizedContentConfig.Message_NewReportNewVehicle));
			ContentController.ReportsController.NewReport();
		}

		private void AcceptButton_OnClick(object sender, RoutedEventArgs e)
		{
			if (!UiController.CloseEditorWithSaving())
			{
				return;
			}

			// ToArray passes a snapshot of the full vehicle list, not the filtered visible list,
			// to conflict checking.
			ContentController.ConflictsResolvingController.GetConflicts(ContentController.InventoryController.InventoryView.VehiclesList.ToArray());
		}

		private void RefreshButton_OnClick(object sender, RoutedEventArgs e)
		{
			WindowsController.InventoryWindow.Filters.SearchTextBox.Text = string.Empty;
			// Copies the now-empty search text into the filter state, so text search stops
			// narrowing the list.
			FiltersController.FindByText = WindowsController.InventoryWindow.Filters.SearchTextBox.Text;
			// A new collection replaces the visible list, so the window is rebound to it on the
			// next line.
			ContentController.InventoryController.InventoryView.VisibleList = new System.Collections.ObjectModel.ObservableCollection<Entities.VehicleProxy>(ContentController.InventoryController.InventoryView.VehiclesList);
			WindowsController.InventoryWindow.BindVehiclesView(ContentController.InventoryController.InventoryView.VisibleList);
			ContentController.InventoryController.RefreshDisplayedList(InventoryControllerConfig.SortingProperty);
			FiltersController.Refresh();
		}

		private void ReloginButton_OnClick(object sender, RoutedEventArgs e)
		{
			if (WindowsController.ReportEditor.Visibility == Visibility.Visible)
			{

				// Only a Yes answer saves the report and refreshes the list; with any other answer
				// the report is still collapsed.
				if (ServiceDialogsController.Confirm(LocalizationController.Translate(LocalizedContentConfig.Title_Warning),
					LocalizationController.Translate(LocalizedContentConfig.Message_ReportWillBeClosedSave)) == System.Windows.Forms.DialogResult.Yes)
				{
					ContentController.ReportsController.SaveReport();
					ContentController.InventoryController.RefreshDisplayedList(InventoryControllerConfig.SortingProperty);
					FiltersController.Refresh();
				}
				ContentController.ReportsController.Collapse();
			}

			WindowsController.MainWindow.CanClosing = false;
			WindowsController.MainWindow.ShowDialog();
		}

		private void AboutButton_OnClick(object sender, RoutedEventArgs e)
		{
			var window = new VCRAbout();
			WindowsShowingHelper.ShowDialog(window);
		}
	}
}
