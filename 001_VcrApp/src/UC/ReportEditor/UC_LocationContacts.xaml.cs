/*
 * Edits the location and contact part of a report. The constructor localizes the labels and
 * subscribes to the physical-location combo box. That subscription shows the
 * physical-location-code panel only when the selected item matches a configured identifier. It
 * also attaches UiController's shared key handler to the address box. SaveToReport writes only the
 * address text to the report. LoadFromReport leaves every control unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using VcrApp.UC.Primitives;
using VcrApp.Entities.ReportEntities;
using VcrLocalization.Localization;
using VcrUtilsLib.Helpers.Optimization;
using VcrApp.Code.Controllers;
using VcrApp.Code.Configs;

namespace VcrApp.UC.ReportEditor
{
    public partial class UC_LocationContacts : UserControl, IReportableUserControl, ILocalizeable
    {
        public UC_LocationContacts()
        {
            InitializeComponent();
            LocalizeStrings();
            // Every change of the physical-location selection re-evaluates whether the
            // location-code panel is visible.
            physical_location_ind.ComboBox.SelectionChanged += check_for_auction;
           // Routes key presses for the address box through the shared UiController handler before
           // the box processes them.
           textBox_address.PreviewKeyDown += UiController.SingleLineTextBoxKeyDown;
        }

        void check_for_auction(object sender, SelectionChangedEventArgs e)
        {
            // The selected item's text is compared with the configured activation identifier using
            // AreEqualInLowCase. A match shows the code panel and anything else collapses it, so
            // the panel's layout space is freed.
            if (physical_location_ind.ComboBox.SelectedItem.ToString().AreEqualInLowCase(DefaultValuesConfig.PhisicalLocationCodeActivationIdentifier))
            {
                PhysicalLocationCodePanel.Visibility = Visibility.Visible;
            }
            else
            {
                PhysicalLocationCodePanel.Visibility = Visibility.Collapsed;
            }
        }
      
        
        /// <summary>
        /// Returns the three combo boxes to their default selections through SelectDefault.
        /// </summary>
        private void Default()
        {
            physical_location_ind.SelectDefault();
            inspection_company_id.SelectDefault();
            facilitated_auction_code.SelectDefault();
        }
        public void LoadFromReport(VehicleInspectionReport report)
        {
            
        }
        public void SaveToReport(VehicleInspectionReport report)
        {
           
            // Only the address is copied; the combo-box selections are not written to the report
            // here.
            report.LocationAndContact.Address = textBox_address.Text;
        }

        public void LocalizeStrings()
        {
            label_address.Content =
                LocalizationController.Translate(
                    LocalizedContentConfig.LocationAddressLabel);
            label_facilitatedLocation.Content =
                LocalizationController.Translate(
                    LocalizedContentConfig.LocationFacilitatedLocationLabel);
            label_inspectionCompID.Content =
                LocalizationController.Translate(
                    LocalizedContentConfig.LocationInspectionCompIdLabel);
            label_physicalLocation.Content =
                LocalizationController.Translate(
                    LocalizedContentConfig.LocationPhysicalLocationLabel);
            UseDataRadioButton.Content =
               LocalizationController.Translate(
                   LocalizedContentConfig.LocationUseDataOfTheCurrentyLoggedUserRadioButton);
            CreateNew.Content =
               LocalizationController.Translate(
                   LocalizedContentConfig.LocationCreateNewSellerRadioButton);
        } 
    }
}
