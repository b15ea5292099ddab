/*
 * Opens the condition template editor dialog in one of two modes and later hands the edited values
 * to a submitting helper. Show(Dictionary) picks the mode. With a "SeveritySource" entry, a fresh
 * window is filled from the given item sources for a section tab. Without one, the window is built
 * from a ConditionUiElement sender and prefilled from the matching template in the current report.
 * Both modes close any earlier Window, localize the window's children, store the sender on it and
 * open it modally. SubmitChanges reads that stored sender back to decide where the prepared
 * template goes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VcrApp.Code.Configs;
using VcrApp.Code.Helpers;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.Windows;
using VcrUtilsLib;
using VcrUtilsLib.Helpers.MVVC;
using VcrUtilsLib.Helpers.Optimization;

namespace VcrApp.Code.Controllers
{
	public class ConditionEditorWindowStrategy : AbstractEditorWindowStrategy
	{
		public override void Show(Dictionary<string, object> initData)
		{
			// Only the presence of "SeveritySource" picks the mode. That mode also needs
			// "Section", "DescriptionSource", "ConditionSource" and "Sender", or the indexer
			// throws. The other mode needs just "Sender", which must be a ConditionUiElement.
			if (initData.ContainsKey("SeveritySource"))
			{
				Show(initData["Section"].ToString(),
					(IEnumerable<string>) initData["DescriptionSource"],
					(IEnumerable<string>) initData["ConditionSource"],
					(IEnumerable<string>) initData["SeveritySource"],
					initData["Sender"]);
			}
			else
			{
				Show(initData["Sender"]);
			}
		}

		public void Show(string sectionTab, IEnumerable<string> descriptionSource,
			IEnumerable<string> conditionSource, IEnumerable<string> severitySource,
			object sender)
		{
			// The strategy keeps a single Window, so any earlier editor is closed before it is
			// replaced.
			if (Window != null)
			{
				Window.Close();
			}

			Window = new ConditionTemplateEditorWindow {Section = sectionTab};
			var conditionWindow = getConditionTemplateEditorWindow();
			// Every ILocalizeable logical child translates its strings before any values are
			// filled in.
			var children = conditionWindow.GetLogicalChildCollection<UC.Primitives.ILocalizeable>();

			foreach (var child in children)
			{
				child.LocalizeStrings();
			}

			conditionWindow.Sender = sender;

			conditionWindow.descriptionCombobox.ItemsSource = descriptionSource;
			conditionWindow.descriptionCombobox.SelectedIndex = 0;

			conditionWindow.conditionCombobox.ItemsSource = conditionSource;
			conditionWindow.conditionCombobox.SelectedIndex = 0;

			// The description list can be changed only when there is a real choice. For example, a
			// source with one item stays preselected and disabled.
			conditionWindow.descriptionCombobox.IsEnabled = conditionWindow.descriptionCombobox.Items.Count > 1;

			conditionWindow.severityCombobox.ItemsSource = severitySource;
			conditionWindow.severityCombobox.SelectedIndex = 0;
			conditionWindow.severityCombobox.IsEnabled = conditionWindow.severityCombobox.Items.Count > 1;

			conditionWindow.descriptionNewTextBox.Text = "";
			conditionWindow.ResponsiveImagesContainer.Visibility = System.Windows.Visibility.Visible;
			conditionWindow.ConditionImages.Visibility = System.Windows.Visibility.Visible;

			// The prior-paint section has no images, so the image controls are hidden and OK is
			// enabled at once.
			if (sectionTab.AreEqualInLowCase(SectionsNamesConfig.PriorPaintSectionId))
			{
				conditionWindow.ResponsiveImagesContainer.Visibility = System.Windows.Visibility.Hidden;
				conditionWindow.ImagesGalleryLabel.Visibility = System.Windows.Visibility.Hidden;
				conditionWindow.ConditionImages.Visibility = System.Windows.Visibility.Hidden;
				conditionWindow.AssignImagesLabel.Visibility = System.Windows.Visibility.Hidden;
				conditionWindow.DeleteImagePanel.Visibility = System.Windows.Visibility.Hidden;

				conditionWindow.AddImagesButton.Visibility = System.Windows.Visibility.Collapsed;
				conditionWindow.ShotButton.Visibility = System.Windows.Visibility.Collapsed;

				conditionWindow.Dispatcher.Invoke(new Action(() => { conditionWindow.OkButton.IsEnabled = true; }));
			}

			// For the prior-paint and the other section, OK starts enabled. Dispatcher.Invoke runs
			// the change synchronously on the window's UI thread.
			if (sectionTab.AreEqualInLowCase(SectionsNamesConfig.PriorPaintSectionId) || sectionTab.AreEqualInLowCase(SectionsNamesConfig.OtherSectionId))
			{
				conditionWindow.Dispatcher.Invoke(new Action(() => { conditionWindow.OkButton.IsEnabled = true; }));
			}

			// ShowDialog blocks until the dialog closes.
			conditionWindow.ShowDialog();
		}

		private ConditionTemplateEditorWindow getConditionTemplateEditorWindow()
		{
			return Window as ConditionTemplateEditorWindow;
		}

		public void Show(object sender)
		{
			if (Window != null)
			{
				Window.Close();
			}

			var conditionUiElement = (ConditionUiElement) sender;
			// descriptionTag holds the element's DescriptionName. This is also the key later
			// passed to FindTemplate.
			var descriptionTag = conditionUiElement.DescriptionName;
			var tag = conditionUiElement.DescriptionTag;
			var section = conditionUiElement.Section;
			Window = new ConditionTemplateEditorWindow(section, descriptionTag, tag, sender);
			var conditionWindow = getConditionTemplateEditorWindow();
			var children = conditionWindow.GetLogicalChildCollection<UC.Primitives.ILocalizeable>();

			foreach (var child in children)
			{
				child.LocalizeStrings();
			}

			conditionWindow.Sender = sender;

			// Unlike the section mode, severity is always editable here.
			conditionWindow.severityCombobox.IsEnabled = true;

			try
			{
				var vehicleCondition = ContentController.ReportsController.CurrentReport.VehicleCondition;
				// If no template matches the section and description, the window keeps whatever
				// its constructor set.
				var conditionTemplate = ConditionTemplatesSearchHelper.FindTemplate(vehicleCondition.ConditionTemplates,
					section, descriptionTag);

				if (conditionTemplate != null)
				{
					// Images are loaded in ascending Order.
					conditionWindow.ConditionImages.GetImages(conditionTemplate.ImagesEntries.OrderBy(y => y.Order).Select(y => y.ImageEntry));
					conditionWindow.conditionCombobox.Text = conditionTemplate.Condition;
					conditionWindow.severityCombobox.Text = conditionTemplate.Severity;
					conditionWindow.descriptionNewTextBox.Text = conditionTemplate.DescriptionNew;
					conditionWindow.AddImagesButton.Visibility = System.Windows.Visibility.Visible;
				}

				if (section.AreEqualInLowCase(SectionsNamesConfig.PriorPaintSectionId))
				{
					conditionWindow.ResponsiveImagesContainer.Visibility = System.Windows.Visibility.Hidden;
					conditionWindow.ConditionImages.Visibility = System.Windows.Visibility.Hidden;

					conditionWindow.AddImagesButton.Visibility = System.Windows.Visibility.Collapsed;
					conditionWindow.DeleteImagePanel.Visibility = System.Windows.Visibility.Collapsed;
				}
			}
			catch (Exception exception)
			{
				// The error is logged and then rethrown with its stack intact, so the dialog is
				// never shown.
				VcrUtilsLib.LogsController.LogsController.Write(GetType(), exception);
				throw;
			}

			conditionWindow.ShowDialog();
		}

		//Is called from Controller
		//Controller will choose how to use strategy
		public override void SubmitChanges()
		{
			// The template is prepared from this strategy and gets its pictures before it is
			// routed.
			var conditionTemplate = ConditionTemplateSubmittingHelper.PrepareTemplate(this);
			ConditionTemplateSubmittingHelper.AssignPictures(this, conditionTemplate);

			// A ConditionUiElement sender means the window came from Show(object). Any other
			// sender takes the section-tab path.
			var uiElement = Window.Sender as ConditionUiElement;
			if (uiElement != null)
			{
				ConditionTemplateSubmittingHelper.SubmitForConditionUiElement(uiElement, conditionTemplate);
			}
			else
			{
				ConditionTemplateSubmittingHelper.SubmitForPaintOtherSectionTab(conditionTemplate);
			}
		}

		public override void Close()
		{
			// Window is closed but not cleared, so the next Show closes it again.
			if (Window != null)
			{
				Window.Close();
			}
		}
	}
}
