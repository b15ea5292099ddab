/*
 * Lets the user pick a template from an ITemplatesSource in a combo box, and writes the chosen
 * template's text back into that source. Load must run before the user changes the selection,
 * because the handler writes to the stored source.
 */
using System;
using System.Windows.Controls;
using VcrApp.Code.Controllers;
using VcrApp.Code.Containers;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC.Primitives;
using VcrLocalization.Localization;

namespace VcrApp.UC.Panels
{
	/// <summary>
	/// Interaction logic for TemplateSelectionPanel.xaml
	/// </summary>
	public partial class TemplateSelectionPanel : UserControl, ILocalizeable
	{
		private bool ignore;

		ITemplatesSource _templatesSource;

		public TemplateSelectionPanel()
		{
			InitializeComponent();
			LocalizeStrings();
		}
		public void Load(ITemplatesSource templatesSource)
		{
			try
			{
				_templatesSource = templatesSource;

				TemplateComboBox.Dispatcher.Invoke((() =>
				{
					TemplateComboBox.ItemsSource = _templatesSource.TemplatesSource;
					// The ignore flag silences the handler during the first selection, so loading
					// does not overwrite TemplateText with the first template.
					ignore = true;
					TemplateComboBox.SelectedIndex = 0;
					ignore = false;
				}));
			}
			catch (Exception)
			{
			}
		}

		public void LocalizeStrings()
		{
			TemplateLabel.Content = LocalizationController.Translate(LocalizedContentConfig.TemplateLabel);
		}

		private void TemplateComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (ignore)
				return;

			var addedItems = TemplateComboBox.SelectedItem;
			var file = addedItems as vcr__templates;

			// A selected item that is not a vcr__templates leaves TemplateText unchanged.
			if (file != null) _templatesSource.TemplateText = file.template_text;
		}
	}
}
