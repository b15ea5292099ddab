/*
 * An entity storing one name and value pair for a report. It has a database-generated long key,
 * and ReportId is the foreign key to its VehicleInspectionReport.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VcrApp.Code.CustomAttributes;

namespace VcrApp.Entities.ReportEntities
{
    [Serializable]
    public class DisclosureCode
    {
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        public long Id { get; set; }

        public string Name { get; set; }
        public string Value { get; set; }
        public string ReportId { get; set; }

        [ForeignKey("ReportId")]
        [MigrationIgnore]
        public virtual VehicleInspectionReport Report { get; set; }
    }
}
