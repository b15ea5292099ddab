/*
 * An entity for a report's pricing. The currency, starting bid, floor price, bid increment and
 * buy-now price are kept as strings, with flags for offers, buy now and bidding.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VcrApp.Entities.ReportEntities
{
    [Serializable]
    public class ReportPricing
    {
        [Key]
        public long Id { get; set; }

        public string Currency { get; set; }
        public string StartingBid { get; set; }
        public string FloorPrice { get; set; }
        public string BidIncrement { get; set; }
        public string BuyNowPrice { get; set; }

        public bool Offer { get; set; }
        public bool BuyNow { get; set; }
        public bool Bid { get; set; }

        public string ReportId { get; set; }

        public ReportPricing()
        {
            // Only Currency gets an empty default; the price strings stay null until they are set.
            Currency = string.Empty;
        }
    }
}
