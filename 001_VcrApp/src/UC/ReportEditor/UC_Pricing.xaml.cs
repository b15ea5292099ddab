/*
 * Edits a report's pricing: the currency, four amounts and the sale mode (bid, buy now or offer),
 * chosen with radio buttons. LoadFromReport first resets to defaults and then copies the report
 * values in, and SaveToReport writes them back as strings. Choosing a currency appends its glyph
 * from Constants.CurrencyGlyphs to the four amount labels.
 */
#region Using Directives

using System;
using System.Windows;
using System.Windows.Controls;
using VcrApp.Code.Configs;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC.Primitives;
using VcrLocalization.Localization;

#endregion

namespace VcrApp.UC.ReportEditor
{
	/// <summary>
	/// Interaction logic for UC_Pricing.xaml
	/// </summary>
	public partial class UC_Pricing : UserControl,
		IReportableUserControl, ILocalizeable
	{
        public UC_Pricing()
		{
			InitializeComponent();
			LocalizeStrings();
		    // The combo box lists the currency keys of the glyph table, so each selected item can
		    // be looked up in that table.
		    CurrencyComboBox.ItemsSource = Constants.CurrencyGlyphs.Keys;
		}

		public void LocalizeStrings()
		{
			// These label texts carry no glyph; SetCurrencyGlyphs replaces them once a currency is
			// selected.
			label_currency.Content = LocalizationController.Translate(LocalizedContentConfig.PricingCurrencyLabel);
               
		    
			startingBidLabel.Content = LocalizationController.Translate(LocalizedContentConfig.PricingStartingBidString);
			floorPriceLabel.Content = LocalizationController.Translate(LocalizedContentConfig.PricingFloorPriceString);
			bidIncrementLabel.Content = LocalizationController.Translate(LocalizedContentConfig.PricingBidIncrementString);
			buyNowLabel.Content = LocalizationController.Translate(LocalizedContentConfig.PricingBuyNowPriceString);
            
			SellUsingLabel.Content = LocalizationController.Translate(LocalizedContentConfig.PricingSellVehiceUsingLabel);
			BidLabel.Content = LocalizationController.Translate(LocalizedContentConfig.PricingBidValue);
			BuyNowLabel.Content = LocalizationController.Translate(LocalizedContentConfig.PricingBuyNowValue);
			OfferLabel.Content = LocalizationController.Translate(LocalizedContentConfig.PricingOfferValue);
		}

        private void Default()
        {
            CurrencyComboBox.SelectedIndex = 0;
            // The default bid increment is text from the system default strategy, so it must
            // convert to an integer.
            var bidIncrement = DefaultSelectionStrategiesProvider.SystemDefaultSelectionStrategy.GetDefaultText("bid_increment");
            BidIncrementTextBox.SetValue(Convert.ToInt32(bidIncrement));
            BuyNowPriceTextBox.SetValue(0);
            FloorPriceTextBox.SetValue(0);
            StartingbidTextBox.SetValue(0);
            BidRadioButton.IsChecked = false;
            // Buy now is the default sale mode.
            BuyNowRadioButton.IsChecked = true;
            OfferRadioButton.IsChecked = false;
        }
		public void LoadFromReport(VehicleInspectionReport report)
        {
            Default();

            // An empty currency falls back to "USD". Setting Text selects the matching item, which
            // updates the label glyphs.
            CurrencyComboBox.Text = report.Pricing.Currency == "" ? "USD" : report.Pricing.Currency;
			BidIncrementTextBox.SetValue(report.Pricing.BidIncrement);
			BuyNowPriceTextBox.SetValue(report.Pricing.BuyNowPrice);
			FloorPriceTextBox.SetValue(report.Pricing.FloorPrice);
			StartingbidTextBox.SetValue(report.Pricing.StartingBid);
			BidRadioButton.IsChecked = report.Pricing.Bid;
			BuyNowRadioButton.IsChecked = report.Pricing.BuyNow;
			OfferRadioButton.IsChecked = report.Pricing.Offer;
		}

		public void SaveToReport(VehicleInspectionReport report)
        {
			// IsChecked is read with .Value, so a null radio state would throw here.
			report.Pricing.Bid = BidRadioButton.IsChecked.Value;
			report.Pricing.BuyNow = BuyNowRadioButton.IsChecked.Value;
			report.Pricing.Offer = OfferRadioButton.IsChecked.Value;
			// Amounts are stored as the string form of each box's Value.
			report.Pricing.StartingBid = StartingbidTextBox.Value.ToString();
            report.Pricing.Currency = CurrencyComboBox.Text;
			report.Pricing.FloorPrice = FloorPriceTextBox.Value.ToString();
			report.Pricing.BuyNowPrice = BuyNowPriceTextBox.Value.ToString();
			report.Pricing.BidIncrement = BidIncrementTextBox.Value.ToString();
		}

	    private void CurrencyComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
	    {
	        var selectedItem = CurrencyComboBox.SelectedItem;
            if (selectedItem != null)
                SetCurrencyGlyphs(Constants.CurrencyGlyphs[selectedItem.ToString()]);
	    }

	    private void SetCurrencyGlyphs(string glyph)
	    {
            // Each label becomes its translation, a space, the glyph and a colon. A label "Bid
            // Increment" with glyph "$" gives "Bid Increment $:".
            bidIncrementLabel.Content = LocalizationController.Translate(LocalizedContentConfig.PricingBidIncrementString) + ' ' + glyph + ":";
	        startingBidLabel.Content = LocalizationController.Translate(LocalizedContentConfig.PricingStartingBidString) + ' ' + glyph + ":";
	        buyNowLabel.Content = LocalizationController.Translate(LocalizedContentConfig.PricingBuyNowPriceString) + ' ' + glyph + ":";
	        floorPriceLabel.Content = LocalizationController.Translate(LocalizedContentConfig.PricingFloorPriceString) + ' ' + glyph + ":";
	    }
	}
}
