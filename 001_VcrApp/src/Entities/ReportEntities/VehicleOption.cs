/*
 * One named option value of a report, serializable, with a long key and a ReportId string linking
 * it to its report.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace VcrApp.Entities.ReportEntities
{
    [Serializable]
    public class VehicleOption
    {
        [Key]
        public long Id { get; set; }

        public string Name { get; set; }
        public long Value { get; set; }
        public string ReportId { get; set; }
    }
}
