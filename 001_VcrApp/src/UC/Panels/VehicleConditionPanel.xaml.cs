/*
 * Binds the vehicle-condition part of an inspection report to WPF controls: two combo boxes (odor
 * and inspector), a date picker, and four yes/no radio-button pairs exposed as bool properties.
 * The constructor localizes the labels, sets the combo box item sources, then applies defaults.
 * LoadFromReport copies the first report's VehicleCondition into the controls through those
 * properties, and SaveToReport copies the values back. Mouse handlers ask for confirmation before
 * frame damage can be marked, and set the report editor's listing category when a sold-as-is
 * button is pressed.
 */
#region Using directives

using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Threading;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC.Primitives;
using VcrLocalization.Localization;
using VcrUtilsLib;

#endregion

namespace VcrApp.UC.Panels
{
    public partial class VehicleConditionPanel : UserControl, ILoadable<VehicleInspectionReport>, ILocalizeable
    {


        public DateTime InspectionDateTime
        {
            get { return DateTimePicker.Value; }
            set { DateTimePicker.Value = value; }
        }

        /// <summary>
        /// Each bool property reads only the Yes button, and IsChecked.Value throws if that
        /// nullable is null. The setter writes both buttons so the pair never shows both checked or
        /// both unchecked.
        /// </summary>
        public bool FrameDamage
        {
            get { return FrameDamageRadioButtonYes.IsChecked.Value; }
            set
            {
                FrameDamageRadioButtonYes.IsChecked = value;
                FrameDamageRadioButtonNo.IsChecked = !value;
            }
        }

        public string Odor { get { return OdorComboBox.Text; } set { OdorComboBox.Text = value; } }

        public string InspectedBy
        {
            get { return InspectedByComboBox.Text; }
            set
            {
                InspectedByComboBox.Text = value;
            }
        }


        public bool Salvage
        {
            get { return SalvageRadioButtonYes.IsChecked.Value; }
            set
            {
                SalvageRadioButtonYes.IsChecked = value;
                SalvageRadioButtonNo.IsChecked = !value;
            }
        }

        public bool Manuals
        {
            get { return ManualsRadioButtonYes.IsChecked.Value; }
            set
            {
                ManualsRadioButtonYes.IsChecked = value;
                ManualsRadioButtonNo.IsChecked = !value;
            }
        }

        public bool SoldAsIs
        {
            get { return SoldAsIsRadioButtonYes.IsChecked.Value; }
            set
            {
                SoldAsIsRadioButtonYes.IsChecked = value;
                SoldAsIsRadioButtonNo.IsChecked = !value;
            }
        }

        /// <summary>
        /// This holds the collection that DefaultValuesConfig.InspectedByValues returned at
        /// construction. Inspector names added in LoadFromReport go into that collection.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<string> inspectedByObservableCollection = DefaultValuesConfig.InspectedByValues;
        public VehicleConditionPanel()
        {
            InitializeComponent();

            LocalizeStrings();

            OdorComboBox.ItemsSource = Constants.Odors;
            InspectedByComboBox.ItemsSource = inspectedByObservableCollection;
            // Default runs after the item sources are assigned, so the default selections apply to
            // filled lists.
            Default();
        }

        /// <summary>
        /// Each combo box gets its DefaultIndex before SelectDefault is called. The radio pairs
        /// reset to not salvage, no manuals, sold as is and no frame damage, and the date becomes
        /// the current local time.
        /// </summary>
        public void Default()
        {
            OdorComboBox.DefaultIndex = 1;
            InspectedByComboBox.DefaultIndex = 1;
            OdorComboBox.SelectDefault();
            InspectedByComboBox.SelectDefault();
            InspectionDateTime = DateTime.Now;
            Salvage = false;
            Manuals = false;
            SoldAsIs = true;
            FrameDamage = false;
        }

        /// <summary>
        /// Only the first report in the list is used. An empty list leaves every control unchanged,
        /// and a null list throws from FirstOrDefault.
        /// </summary>
        public void LoadFromReport(System.Collections.Generic.List<VehicleInspectionReport> reportList)
        {
            var report = reportList.FirstOrDefault();
            if (report != null)
            {
                VehicleCondition condition = report.VehicleCondition;
                // An inspector name that is not yet an item is added before Text is set, so the
                // saved name shows up as a choice. Dispatcher.Invoke runs the add synchronously on
                // the control's thread, because a collection bound as ItemsSource must be changed
                // on that thread.
                if (inspectedByObservableCollection.IndexOf(condition.InspectedBy) == -1)
                    Dispatcher.Invoke(new Action(() => { inspectedByObservableCollection.Add(condition.InspectedBy); }));
                // These assignments go through the property setters, so every radio pair gets both
                // of its buttons set.
                Odor = condition.Odor;
                InspectedBy = condition.InspectedBy;
                Salvage = condition.Salvage;
                FrameDamage = condition.FrameDamage;
                SoldAsIs = condition.SoldAsIs;
                Manuals = condition.Manuals;
                InspectionDateTime = condition.InspectionDate;
            }
        }

        /// <summary>
        /// Writes into the report's existing VehicleCondition object, so report.VehicleCondition
        /// must be non-null.
        /// </summary>
        public void SaveToReport(VehicleInspectionReport report)
        {
            VehicleCondition condition = report.VehicleCondition;
            condition.Odor = Odor;
            condition.InspectedBy = InspectedBy;
            condition.Salvage = Salvage;
            condition.FrameDamage = FrameDamage;
            condition.SoldAsIs = SoldAsIs;
            condition.Manuals = Manuals;
            condition.InspectionDate = InspectionDateTime;
        }

        public void LocalizeStrings()
        {
            FrameDamageLabel.Content = LocalizationController.Translate(LocalizedContentConfig.FrameDamageLabel);
            FrameDamageLabel.Foreground = System.Windows.Media.Brushes.Red;
            InspectedByLabel.Content = LocalizationController.Translate(LocalizedContentConfig.InspectedByLabel);
            InspectionDateLabel.Content = LocalizationController.Translate(LocalizedContentConfig.InspectionDateLabel);
            ManualsLabel.Content = LocalizationController.Translate(LocalizedContentConfig.ManualsLabel);
            OdorLabel.Content = LocalizationController.Translate(LocalizedContentConfig.OdorLabel);
            SalvageLabel.Content = LocalizationController.Translate(LocalizedContentConfig.SalvageLabel);
            SoldAsIsLabel.Content = LocalizationController.Translate(LocalizedContentConfig.SoldAsIsLabel);

            // The manuals pair is labelled present / not present, while the other three pairs use
            // yes / no.
            ManualsRadioButtonYes.Content = LocalizationController.Translate(LocalizedContentConfig.PresentString);
            SalvageRadioButtonYes.Content = LocalizationController.Translate(LocalizedContentConfig.YesString);
            FrameDamageRadioButtonYes.Content = LocalizationController.Translate(LocalizedContentConfig.YesString);
            SoldAsIsRadioButtonYes.Content = LocalizationController.Translate(LocalizedContentConfig.YesString);
            ManualsRadioButtonNo.Content = LocalizationController.Translate(LocalizedContentConfig.NotPresentString);
            SalvageRadioButtonNo.Content = LocalizationController.Translate(LocalizedContentConfig.NoString);
            FrameDamageRadioButtonNo.Content = LocalizationController.Translate(LocalizedContentConfig.NoString);
            SoldAsIsRadioButtonNo.Content = LocalizationController.Translate(LocalizedContentConfig.NoString);
        }

        /// <summary>
        /// The confirmation dialog appears only when Yes is explicitly unchecked, so a null
        /// IsChecked skips it. Both buttons are set only when the user answers Yes. Because
        /// e.Handled is set on every path, handlers further along the event route never see the
        /// press.
        /// </summary>
        private void FrameDamageRadioButtonYes_OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (FrameDamageRadioButtonYes.IsChecked == false)
            {
                var answer = ServiceDialogsController.Confirm(LocalizationController.Translate(LocalizedContentConfig.Title_Confirm),
                    LocalizationController.Translate(LocalizedContentConfig.Message_AreYouConfirmFrameDamageYes));

                if (answer == System.Windows.Forms.DialogResult.Yes)
                {
                    FrameDamageRadioButtonYes.IsChecked = true;
                    FrameDamageRadioButtonNo.IsChecked = false;
                }
            }
            e.Handled = true;
        }


        private void FrameDamageRadioButtonYes_OnChecked(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The category changes when the button is pressed, not when SoldAsIs is set from code.
        /// Default and LoadFromReport therefore leave ListingCategory untouched.
        /// </summary>
        private void SoldAsIsRadioButtonYes_OnPreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            WindowsController.ReportEditor.ListingOptions.ListingCategory = DefaultValuesConfig.SoldAsIsYesListingCategory;
        }

        private void SoldAsIsRadioButtonNo_OnPreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            WindowsController.ReportEditor.ListingOptions.ListingCategory = DefaultValuesConfig.SoldAsIsNoListingCategory;
        }
    }
}
