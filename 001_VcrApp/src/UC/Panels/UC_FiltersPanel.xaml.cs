/*
 * Filter bar whose combo boxes and search box drive FiltersController. The constructor gathers the
 * FilterComboBox children and binds the panel. Both the Enter key and the find button set the
 * search text and refresh the filter chain.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VcrApp.Code.Controllers.ContentControllers;
using VcrApp.UC.CustomUiElements;
using VcrUtilsLib.Helpers.MVVC;
using VcrUtilsLib.Helpers.Optimization;

namespace VcrApp.UC.Panels
{
	/// <summary>
	/// Логика взаимодействия для UC_FiltersPanel.xaml
	/// </summary>
	public partial class UC_FiltersPanel : UserControl
	{
		public UC_FiltersPanel()
		{
			InitializeComponent();
			// This is filled before FiltersController.Bind receives the panel.
			FilterComboBoxes = this.GetLogicalChildCollection<FilterComboBox>().ToArray();
			FiltersController.Bind(this);
		}
		
		public FilterComboBox[] FilterComboBoxes { get; set; }

		private void UIElement_OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				FiltersController.FindByText = SearchTextBox.Inner.Text;
				FiltersController.RefreshChain();

				// Marking Enter handled in the preview phase stops the bubbling KeyDown for it.
				e.Handled = true;
			}
		}

		private void find_click(object sender, RoutedEventArgs e)
		{
			// This path reads SearchTextBox.Text, while the Enter path reads
			// SearchTextBox.Inner.Text.
			FiltersController.FindByText = SearchTextBox.Text;
			FiltersController.RefreshChain();
		}
	}
}
