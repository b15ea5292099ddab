/*
 * An entity holding a report's physical location, location code, inspection company id,
 * facilitated location and address, tied to its report by ReportId. By EF naming convention, Id is
 * the key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VcrApp.Entities.ReportEntities
{
    [Serializable]
    public class LocationAndContact
    {
        public long Id { get; set; }

        public string PhysicalLocation { get; set; }
        public string PhysicalLocationCode { get; set; }
        public string InspectionCompId { get; set; }
        public string FacilitatedLocation { get; set; }
        public string Address { get; set; }
        public string ReportId { get; set; }

        public LocationAndContact()
        {
            // The text fields start empty rather than null, while ReportId stays null until it is
            // set.
            PhysicalLocation = string.Empty;
            PhysicalLocationCode = string.Empty;
            InspectionCompId = string.Empty;
            FacilitatedLocation = string.Empty;
            Address = string.Empty;
        }
    }
}
