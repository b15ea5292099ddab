/*
 * Root of a stored inspection report: a GUID string key, foreign keys to one vehicle, condition,
 * location and contact, listing option and pricing, free-text fields, and child lists linked back
 * by ReportId. Both factories create a report with a fresh id, then get or create its vehicle.
 * They then call AttachParameters, which gives the report its empty sections and points the
 * vehicle's ReportId at the report.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;

namespace VcrApp.Entities.ReportEntities
{
    [Serializable]
    public class VehicleInspectionReport
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public string Id { get; set; }

        [ForeignKey("VehicleCondition")]
        public long VehicleConditionId { get; set; }

        [ForeignKey("Vehicle")]
        public long VehicleId { get; set; }

        [ForeignKey("LocationAndContact")]
        public long LocationAndContactId { get; set; }

        [ForeignKey("ListingOption")]
        public long ListingOptionId { get; set; }

        [ForeignKey("Pricing")]
        public long PricingId { get; set; }

        public string AdditionalComments { get; set; }
        public string Description { get; set; }
        public string audio { get; set; }
        public string interior_type { get; set; }
        public string state { get; set; }
        public string status { get; set; }
        public string top_style { get; set; }
        public string OtherOptions { get; set; }
        public string etag { get; set; }

        public virtual Vehicle Vehicle { get; set; }
        public virtual VehicleCondition VehicleCondition { get; set; }
        public virtual LocationAndContact LocationAndContact { get; set; }
        public virtual ReportListingOption ListingOption { get; set; }
        public virtual ReportPricing Pricing { get; set; }

        [ForeignKey("ReportId")]
        public virtual List<VehicleOption> VehicleOptions { get; set; }

        public virtual List<DisclosureCode> DisclosureCodes { get; set; }

        [ForeignKey("ReportId")]
        public virtual List<ReportKey> ReportKeys { get; set; }

        [ForeignKey("ReportId")]
        public virtual List<FunctionalInspection> FunctionalInspections { get; set; }

        /// <summary>
        /// Creates a report of a new vehicle, made here: its vehicle_id is taken from the report's id.
        /// </summary>
        public static VehicleInspectionReport NewVehicleInspectionReport()
        {
            var report = new VehicleInspectionReport { Id = Guid.NewGuid().ToString() };
            report.Vehicle = new Vehicle
            {
                vehicle_id = Math.Abs(report.Id.GetHashCode()),
                user = ServiceController.UsersController.ApiProxy.SessionToken.user_id
            };
            AttachParameters(report);
            return report;
        }

        /// <summary>
        /// Creates a report of a vehicle of the inventory.
        /// </summary>
        public static VehicleInspectionReport NewVehicleInspectionReport(long vehicle_id)
        {
            var report = new VehicleInspectionReport { Id = Guid.NewGuid().ToString() };
            // Reuses the model's vehicle when it has one, otherwise a new vehicle with only
            // vehicle_id set; either way AttachParameters then overwrites its ReportId.
            report.Vehicle = ContentController.MainModel.GetVehicle(vehicle_id) ?? new Vehicle { vehicle_id = vehicle_id };
            AttachParameters(report);
            return report;
        }

        /// <summary>
        /// Gives a report its empty parts and ties its vehicle to it.
        /// </summary>
        public static void AttachParameters(VehicleInspectionReport report)
        {
            // Every section and list below is replaced with a new empty one, so calling this on a
            // loaded report discards its existing parts.
            report.Vehicle.ReportId = report.Id;
            report.VehicleCondition = new VehicleCondition { ReportId = report.Id };
            report.LocationAndContact = new LocationAndContact { ReportId = report.Id };
            report.ListingOption = new ReportListingOption { ReportId = report.Id };
            report.Pricing = new ReportPricing { ReportId = report.Id };
            report.VehicleOptions = new List<VehicleOption>();
            report.DisclosureCodes = new List<DisclosureCode>();
            report.ReportKeys = new List<ReportKey>();
            report.FunctionalInspections = new List<FunctionalInspection>();
            // The three text fields keep any existing value; only null becomes empty text.
            report.AdditionalComments = report.AdditionalComments ?? string.Empty;
            report.Description = report.Description ?? string.Empty;
            report.OtherOptions = report.OtherOptions ?? string.Empty;
        }
    }
}
