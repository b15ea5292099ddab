/*
 * Checks a listing options control's start and end times and adds a localized message for each
 * problem. A time counts as missing when it holds zero ticks. A separate rule checks that the
 * start is not after the end. The tab item is kept alongside the control as its target.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VcrApp.UC.ReportEditor;
using VcrLocalization.Localization;

namespace VcrApp.Code.Controllers.ServiceControllers.ValidationController.Validators
{
    public class ListingOptionsValidator : AbstractReportValidator
    {
        static DateTime nullDateTime = new System.DateTime();
        static Thickness errorThickness = new Thickness(2);
        static Thickness lastBorderThickness;

        public ListingOptionsValidator(UC_ListingOptions listingOptions, TabItem tabItem)
        {
            TabItem = tabItem;
            Target = listingOptions;
        }

        protected override void TemplatedValidate()
        {
            var listingOptions = Target as UC_ListingOptions;

            // Zero ticks is default(DateTime), the value of a time that was never set.
            if (listingOptions.StartTime.Ticks == 0)
            {
                this.Errors.Add(LocalizationController.Translate(LocalizedContentConfig.Validation_StartTimeAlert));
            }

            if (listingOptions.EndTime.Ticks == 0)
            {
                this.Errors.Add(LocalizationController.Translate(LocalizedContentConfig.Validation_EndTimeAlert));
            }

            // If both times are unset they are equal and this adds nothing. If only the end is
            // unset, any set start is later, so a start of 10:00 with an unset end yields two
            // messages: missing end and end before start.
            if (listingOptions.StartTime > listingOptions.EndTime)
            {
                this.Errors.Add(LocalizationController.Translate(LocalizedContentConfig.Validation_EndTimeStartTimeAlert));
            }
        }
    }
}
