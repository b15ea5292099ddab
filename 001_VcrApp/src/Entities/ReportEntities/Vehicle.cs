/*
 * Stored vehicle record with a long database key, inventory fields held as codes or text, and
 * local tracking fields such as ReportId, LastEditTime, IsEdited and etag. Title, ResolvingStatus
 * and IsHaveReport are computed on each read and have no columns. Images load through ImageEntry's
 * VehicleId foreign key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VcrApp.Code.Helpers;

namespace VcrApp.Entities.ReportEntities
{
    public class Vehicle : IVehicleEntity
    {
        [Key]
        public long id { get; set; }

        public string vin { get; set; }
        public long year { get; set; }
        public long motorized_type { get; set; }
        public long make { get; set; }
        public long model { get; set; }
        public long trim { get; set; }
        public string free_text { get; set; }
        public long vehicle_state { get; set; }
        public string odometer { get; set; }
        public long exterior_color { get; set; }
        public string stock { get; set; }
        public long body { get; set; }
        public long doors { get; set; }
        public long fuel_type { get; set; }
        public long engine_cyl { get; set; }
        public long transmission { get; set; }
        public long drive_type { get; set; }
        public long interior_color { get; set; }
        public string ReportId { get; set; }
        public DateTime LastEditTime { get; set; }
        public long vehicle_id { get; set; }
        public bool vcr_report_exists { get; set; }
        public bool IsEdited { get; set; }
        public long user { get; set; }
        public string image_hash { get; set; }
        public string etag { get; set; }
        public long status { get; set; }

        [ForeignKey("VehicleId")]
        public virtual List<ImageEntry> ImageEntries { get; set; }

        [NotMapped]
        public string Title => InventoryInfoHelper.GetTitle(this);

        [NotMapped]
        public string ResolvingStatus => InventoryInfoHelper.GetResolvingStatus(this);

        /// <summary>
        /// The constructor sets ReportId to an empty string, so a new vehicle reports no report
        /// until one is attached.
        /// </summary>
        [NotMapped]
        public bool IsHaveReport => !string.IsNullOrEmpty(ReportId);

        /// <summary>
        /// Raised only by Update; changing a property alone does not notify.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public Vehicle()
        {
            vin = string.Empty;
            ReportId = string.Empty;
            image_hash = string.Empty;
            // The edit time starts at local creation time.
            LastEditTime = DateTime.Now;
            status = 1;
            ImageEntries = new List<ImageEntry>();
        }

        public void Update()
        {
            // An empty property name tells WPF bindings that every property changed, so the
            // computed Title and ResolvingStatus are read again.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }
    }
}
