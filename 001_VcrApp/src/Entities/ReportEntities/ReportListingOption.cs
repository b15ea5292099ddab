/*
 * An entity for a report's listing window and listing category.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace VcrApp.Entities.ReportEntities
{
    [Serializable]
    public class ReportListingOption
    {
        [Key]
        public long Id { get; set; }

        public DateTime StartDateTime { get; set; }
        public string ListingCategory { get; set; }
        public DateTime EndDateTime { get; set; }

        public string ReportId { get; set; }

        public ReportListingOption()
        {
            // The start defaults to DateTime.MinValue and the end to seven days after it, so a new
            // option has a one-week span until real dates are set.
            StartDateTime = default(DateTime);
            EndDateTime = default(DateTime).AddDays(7);
            ListingCategory = String.Empty;
        }
    }
}
