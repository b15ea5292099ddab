/*
 * Lets the user pick one trim from a combo box and apply it. Assigning Trims puts a placeholder
 * entry from SelectTrimFromList in front of the given list, binds the list and preselects that
 * placeholder. The apply button calls Accept on whatever is selected and then closes the window.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using VcrApp.Code.Containers;
using VcrApp.UC.Primitives;
using VcrLocalization.Localization;

namespace VcrApp.Windows
{
    /// <summary>
    /// Логика взаимодействия для SelectAvailableTrimWindow.xaml
    /// </summary>
    public partial class SelectAvailableTrimWindow: ILocalizeable
    {
        private List<DecodedTrimObject> _trims;
        public List<DecodedTrimObject> Trims
        {
            get
            {
                return _trims;
            }
            set
            {
                // The placeholder is built before the list is stored, so it is a fresh entry each
                // time the property is assigned.
                var fake= DecodedTrimObject.SelectTrimFromList();
                _trims = value;
                // Inserts into the caller's own list, so that list also gains the placeholder at
                // index 0 and the real trims start at index 1. Assigning null throws here.
                Trims.Insert(0, fake);

                ComboBox.ItemsSource = Trims;
                ComboBox.SelectedItem = fake;
            }
        }

        public SelectAvailableTrimWindow()
        {
            InitializeComponent();

            Loaded += (sender, args) => 
                LocalizeStrings();
        }

        public void LocalizeStrings()
        {
            Title = LocalizationController.Translate(LocalizedContentConfig.SelectAvailableTrimWindowTitle);

            applyButton.Content = LocalizationController.Translate(LocalizedContentConfig.ApplyString);
        }

        private void applyButton_Click(object sender, RoutedEventArgs e)
		{
			// If the user never changes the selection, this is the placeholder, and its Accept is
			// the one called.
			var trim = ComboBox.SelectedItem as DecodedTrimObject;
            trim.Accept();

			Close();
		}
    }
}
