using System.Text;
using System.Windows;
using System.Windows.Input;
using VcrApp.Code.Converters;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC.CustomUiElements;
using VcrApp.UC.Primitives;
using VcrApp.Windows;
using VcrLocalization.Localization;

namespace VcrApp.UC.Panels {
    /// <summary>
    /// Panel - Panel for Listing other options of the vehicle
    /// </summary>
    public partial class OtherOptionsPanel : ILocalizeable {
        public System.Collections.ObjectModel.ObservableCollection<string> OtherOptions;

        /// <summary>
        /// Loads the data from a <see cref="VehicleInspectionReport"/> instance
        /// </summary>
        /// <param name="report"></param>
        public void LoadFromReport(VehicleInspectionReport report) {
            var splited = report.OtherOptions.Split(new[] {"|OPTIONS_DELIMITER|"},
                                        System.StringSplitOptions.RemoveEmptyEntries);
            OtherOptions = new System.Collections.ObjectModel.ObservableCollection<string>(splited);

            OtherOptionsListBox.ItemsSource = OtherOptions;
        }

        /// <summary>
        /// Creates a list of other options which can get saved into a report
        /// </summary>
        /// <param name="report"></param>
        public void SaveToReport(VehicleInspectionReport report) {
            var sb = new StringBuilder();
            foreach (var option in OtherOptions) {
                sb.Append(option + "|OPTIONS_DELIMITER|");
            }

            report.OtherOptions = sb.ToString();
        }

        /// <summary>
        /// Initializes the Content
        /// </summary>
        public OtherOptionsPanel() {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the maximum width of the panel to the orientation of the editor's options <see cref="WatermarkedTextBox"/> wrap panel
        /// </summary>
        /// <param name="reportEditor"></param>
        public void CreateWidthBinding(Windows.ReportEditor reportEditor) {
            var widthBinding = new System.Windows.Data.Binding("Orientation") {
                Source = reportEditor.Options.WrapPanel,
                Converter = new OrientationToMaxWidthConverter()
            };

            SetBinding(MaxWidthProperty, widthBinding);
        }

        /// <summary>
        /// If the Addbutton was pressed, adds the option
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonAdd_OnClick(object sender, RoutedEventArgs e) {
            addOption();
        }




        private void OtherOptionsTextBox_OnKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                addOption();
                e.Handled = true;
            }
        }

        private void addOption() {
            if (OtherOptionsTextBox.Inner.Text.Length > 0) {
                OtherOptions.Add(OtherOptionsTextBox.Inner.Text);
                OtherOptionsTextBox.Inner.Clear();
            }
        }
        private void UIElement_OnKeyDown(object sender, KeyEventArgs e)  {
            if (e.Key == Key.Delete) {
                deleteOption();
            }
        }

        /// <summary>
        /// Deletes the selected OtherOption
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonDelete_OnClick(object sender, RoutedEventArgs e) {
            deleteOption();
        }

        private void deleteOption() {
            if (OtherOptionsListBox.SelectedItems != null) {
                OtherOptions.Remove((string)OtherOptionsListBox.SelectedItem);
            }
        }

        /// <summary>
        /// Sets the UiElements Texts from Localized Content
        /// </summary>
        public void LocalizeStrings() {
            OtherOptionsTextBox.WaterMark = LocalizationController.Translate(LocalizedContentConfig.AddNewOptionString);
        }

        private void OtherOptionsListBox_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {

        }
    }
}
