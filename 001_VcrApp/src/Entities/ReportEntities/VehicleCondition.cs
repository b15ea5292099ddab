/*
 * Condition section of a report: frame damage, odor, sale and title flags, inspector and date,
 * plus tires and condition templates. Id and ReportId are SerializeIgnore. The constructor sets
 * odor to a configured default, the inspector to empty text, the date to the current local time
 * and both lists to empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using VcrApp.Code.Configs;
using VcrUtilsLib.Attributes;

namespace VcrApp.Entities.ReportEntities
{
    [Serializable]
    public class VehicleCondition
    {
        [SerializeIgnore]
        [Key]
        public long Id { get; set; }

        public bool FrameDamage { get; set; }
        public string Odor { get; set; }
        public DateTime InspectionDate { get; set; }
        public bool SoldAsIs { get; set; }
        public bool Salvage { get; set; }
        public bool Manuals { get; set; }
        public string InspectedBy { get; set; }

        [SerializeIgnore]
        public string ReportId { get; set; }

        public virtual List<Tire> Tires { get; set; }
        public virtual List<ConditionTemplate> ConditionTemplates { get; set; }

        public VehicleCondition()
        {
            Odor = DefaultValuesConfig.OdorDefaultValue;
            InspectedBy = string.Empty;
            InspectionDate = DateTime.Now;
            Tires = new List<Tire>();
            ConditionTemplates = new List<ConditionTemplate>();
        }
    }
}
