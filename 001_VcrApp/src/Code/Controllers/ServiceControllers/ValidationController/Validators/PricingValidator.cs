/*
 * Checks the four price inputs on a pricing control and adds one localized message for each one
 * that equals zero. The checks are independent, so an empty form gives four messages. Only the
 * value zero is tested here.
 */
using System.Windows;
using System.Windows.Controls;
using VcrApp.UC.ReportEditor;
using VcrLocalization.Localization;

namespace VcrApp.Code.Controllers.ServiceControllers.ValidationController.Validators
{
    public class PricingValidator : AbstractReportValidator
    {
        public PricingValidator(UC_Pricing pricing, TabItem tabItem)
        {
            // This fixed Name lets ValidationController enable, disable or remove this validator
            // by name.
            this.Name = "PricingValidator";
            Target = pricing;
            TabItem = tabItem;
        }

        protected override void TemplatedValidate()
        {
            var pricing = Target as UC_Pricing;

            // Each field is checked on its own, so the messages follow the order starting bid,
            // floor price, bid increment, buy-now price.
            if (pricing.StartingbidTextBox.Value == 0)
            {
                Errors.Add(LocalizationController.Translate(LocalizedContentConfig.Validation_StartingBidAlert));
            }

            if (pricing.FloorPriceTextBox.Value == 0)
            {
                Errors.Add(LocalizationController.Translate(LocalizedContentConfig.Validation_FloorPriceAlert));
            }

            if (pricing.BidIncrementTextBox.Value == 0)
            {
                Errors.Add(LocalizationController.Translate(LocalizedContentConfig.Validation_BidIncrementAlert));
            }

            if (pricing.BuyNowPriceTextBox.Value == 0)
            {
                Errors.Add(LocalizationController.Translate(LocalizedContentConfig.Validation_BuyNowAlert));
            }
        }
    }
}
