/*
 * Opens the small condition template editor as a modal dialog in one of two modes, chosen from the
 * init dictionary, and on submit sends the prepared template to either a condition element or the
 * paint-other tab. The inherited Window holds the current editor, and any open one is closed
 * before a new one is made.
 */
using System;
using System.Collections.Generic;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers.ContentControllers;
using VcrApp.Code.Helpers;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC.Primitives;
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.Windows;
using VcrUtilsLib.Helpers.MVVC;
using VcrUtilsLib.Helpers.Optimization;
using VcrUtilsLib.LogsController;

namespace VcrApp.Code.Controllers
{
	public class SmallEditorWindowStrategy : AbstractEditorWindowStrategy
	{
	    public override void Show(Dictionary<string, object> initData)
	    {
	        // Two entries mean Section and Sender (section-tab mode); any other count reads Sender
	        // only (condition-element mode).
	        if (initData.Count == 2)
	        {
	            Show(initData["Section"].ToString(),initData["Sender"]);
	        }
	        else
	        {
                Show(initData["Sender"]);
	        }
	    }

        private void Show(string sectionTab, object sender)
        {
            // Fetched before Window is replaced so the old editor can be closed, then fetched
            // again to get the new typed reference.
            var window = getSmallConditionTemplateEditorWindow();
            if (Window != null)
                window.Close();

            Window = new SmallConditionTemplateEditorWindow(sectionTab) { Sender = sender };
            window = getSmallConditionTemplateEditorWindow();
            
            // Strings are localized before the combo boxes are read and the dialog is shown.
            var localizedElements = ChildsHelper.GetLogicalChildCollection<ILocalizeable>(window);
            foreach (var element in localizedElements)
            {
                element.LocalizeStrings();
            }
            // Each combo is enabled only when there is more than one item to choose from; severity
            // starts on its first item.
            window.descriptionCombobox.IsEnabled = window.descriptionCombobox.Items.Count > 1;
            window.severityCombobox.SelectedIndex = 0;
            window.severityCombobox.IsEnabled = window.severityCombobox.Items.Count > 1;
            window.ShowDialog();
        }

	    private SmallConditionTemplateEditorWindow getSmallConditionTemplateEditorWindow()
        {
            var window = Window as SmallConditionTemplateEditorWindow;
            return window;
        }

		public void Show(object sender)
		{
		    if (Window!=null)
		        Window.Close();
		    // sender must be a ConditionUiElement, otherwise this cast throws
		    // InvalidCastException.
		    var conditionUiElement = (ConditionUiElement)sender;
			var sectionName = conditionUiElement.Section;
			var descriptionName = conditionUiElement.DescriptionName;
			var descriptionTag = conditionUiElement.DescriptionTag;
		    
            Window = new SmallConditionTemplateEditorWindow(descriptionName, descriptionTag, sectionName, this);
			
            var localizedElements = ChildsHelper.GetLogicalChildCollection<ILocalizeable>(Window);
			foreach (var element in localizedElements)
			{
				element.LocalizeStrings();
			}

			var conditionWindow = getSmallConditionTemplateEditorWindow();
			conditionWindow.Sender = sender;
			// Severity is editable only for the Other section.
			conditionWindow.severityCombobox.IsEnabled = (sectionName == SectionsNamesConfig.OtherSectionId);
			conditionWindow.ShowDialog();

			// Looks up an existing template for this section and description; with none found
			// nothing is filled, and lookup errors are logged and rethrown.
			try
			{
				var vehicleCondition = ContentController.ReportsController.CurrentReport.VehicleCondition;
				var template = ConditionTemplatesSearchHelper.FindTemplate(vehicleCondition.ConditionTemplates, sectionName, descriptionName);
				if (template == null)
					return;
				conditionWindow.conditionCombobox.Text = StringsHelper.GetFriendlyString(template.Condition);
				conditionWindow.severityCombobox.Text = template.Severity;
				conditionWindow.descriptionNewTextBox.Text = template.DescriptionNew;
			}
			catch (Exception exception)
			{
				LogsController.Write(GetType(), exception);
				throw;
			}
		}

		public override void SubmitChanges()
		{
			var uiElement = Window.Sender as ConditionUiElement;
			// The template is built from this strategy; if Sender is neither a ConditionUiElement
			// nor PaintOther, it is built but not submitted.
			var conditionTemplate = ConditionTemplateSubmittingHelper.PrepareTemplate(this);
			if (uiElement != null)
			{
				ConditionTemplateSubmittingHelper.SubmitForConditionUiElement(uiElement, conditionTemplate);
			}
			else if (Window.Sender is PaintOther)
			{
				ConditionTemplateSubmittingHelper.SubmitForPaintOtherSectionTab(conditionTemplate);
			}
		}

		public override void Close()
		{
			if (Window != null)
				Window.Close();
		}
	}
}
