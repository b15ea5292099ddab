/*
 * An Entity Framework entity for one condition finding on a vehicle: section, description,
 * condition and severity text, plus a collection of linked images. Its Grade is not stored but
 * computed from Condition and Severity by GradingCalculationHelper.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VcrApp.Code.Helpers;
using VcrUtilsLib.Attributes;

namespace VcrApp.Entities.ReportEntities
{
    [Serializable]
    public class ConditionTemplate : IImagesContainingEntity<ConditionTemplateImageEntry>
    {
        /// <summary>
        /// The key is a GUID string made in the constructor; DatabaseGeneratedOption.None tells EF
        /// that the database does not create it.
        /// </summary>
        [SerializeIgnore]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public string Id { get; set; }

        [SerializeIgnore]
        public long VehicleId { get; set; }

        public string Section { get; set; }
        public string Description { get; set; }
        public string Condition { get; set; }
        public string Severity { get; set; }
        public string DescriptionNew { get; set; }

        [SerializeIgnore]
        public virtual ObservableCollection<ConditionTemplateImageEntry> ImagesEntries { get; set; }

        /// <summary>
        /// NotMapped keeps the computed grade out of the table, and the grade is recalculated on
        /// each read.
        /// </summary>
        [NotMapped]
        [SerializeIgnore]
        public double Grade => GradingCalculationHelper.Instance.Calculate(Condition, Severity);

        [SerializeIgnore]
        public long VehicleConditionId { get; set; }

        public ConditionTemplate()
        {
            // Every text field except DescriptionNew starts empty rather than null, so the Grade
            // calculation gets empty strings on a new template.
            Id = Guid.NewGuid().ToString();
            Section = string.Empty;
            Description = string.Empty;
            Condition = string.Empty;
            Severity = string.Empty;
            ImagesEntries = new ObservableCollection<ConditionTemplateImageEntry>();
        }
    }
}
