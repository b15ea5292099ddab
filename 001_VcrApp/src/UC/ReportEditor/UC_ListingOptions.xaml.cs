/*
 * Edits a report's listing options: a start time, an end time and a listing category. Each is
 * exposed as a property that reads and writes its control directly, with no stored copy.
 * LoadFromReport first applies defaults and then overwrites them with the report's values.
 * SaveToReport writes the same three values back to report.ListingOption.
 */
using System;
using System.Windows.Controls;
using VcrApp.UC.Primitives;
using VcrApp.Entities.ReportEntities;
using VcrLocalization.Localization;

namespace VcrApp.UC.ReportEditor
{
    public partial class UC_ListingOptions : UserControl, IReportableUserControl, ILocalizeable
    {
        /// <summary>
        /// Reads and writes StartTimePicker.Value directly, so the property always reflects what
        /// the picker currently shows.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return StartTimePicker.Value;
            }
            set
            {
                StartTimePicker.Value = value;
            }

        }
        public DateTime EndTime
        {
            get
            {
                return EndTimePicker.Value;
            }
            set
            {
                EndTimePicker.Value = value;
            }
        }
        public string ListingCategory
        {
            get
            {
                return vehicle_listing_categories_evnerex.Text;
            }
            set
            {
                vehicle_listing_categories_evnerex.Text = value;
            }
        }



        public void LoadFromReport(VehicleInspectionReport report)
        {
            // Defaults run first, so the report's values replace them.
            Default();
            StartTime = report.ListingOption.StartDateTime;
            EndTime = report.ListingOption.EndDateTime;
            ListingCategory = report.ListingOption.ListingCategory;
        }

        public void SaveToReport(VehicleInspectionReport report)
        {
            // The values are copied as shown, with no check that the end comes after the start.
            report.ListingOption.StartDateTime = StartTime;
            report.ListingOption.EndDateTime = EndTime;
            report.ListingOption.ListingCategory = ListingCategory;
        }

        public UC_ListingOptions()
        {
            // Labels exist only after InitializeComponent, so localization has to follow it.
            InitializeComponent();
            LocalizeStrings();
        }
        public void Default()
        {
            var now = DateTime.Now;
            StartTime = now;
            // The end is exactly seven days after the start at the same clock time; a start of
            // 09:30 gives an end of 09:30 one week later.
            EndTime = now.AddDays(7);
        }

        public void LocalizeStrings()
        {
            label_endDateTime.Content =
                LocalizationController.Translate(
                    LocalizedContentConfig.ListingEndDateLabel);
            
            label_startDateTime.Content =
                LocalizationController.Translate(
                    LocalizedContentConfig.ListingStartDateLabel);
            
            label_listingCategory.Content =
                LocalizationController.Translate(
                    LocalizedContentConfig.ListingListingCategoryLabel);
            
        }
    }
}
