/*
 * One key entry of a report: type, status, quantity and comments, plus its images. Only these four
 * values are serialized; Id, ReportId, Order and the images are SerializeIgnore. Id is a fresh
 * GUID string set in the constructor, as the database does not generate keys for this table.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VcrApp.Code.Configs;
using VcrUtilsLib.Attributes;

namespace VcrApp.Entities.ReportEntities
{
    [Serializable]
    public class ReportKey : IImagesContainingEntity<ReportKeyImageEntry>
    {
        [SerializeIgnore]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public string Id { get; set; }

        public string Type { get; set; }
        public string Status { get; set; }
        public long Quantity { get; set; }
        public string Comments { get; set; }

        [SerializeIgnore]
        public string ReportId { get; set; }

        [SerializeIgnore]
        public long Order { get; set; }

        [SerializeIgnore]
        public virtual ObservableCollection<ReportKeyImageEntry> ImagesEntries { get; set; }

        public ReportKey()
        {
            Id = Guid.NewGuid().ToString();
            ImagesEntries = new ObservableCollection<ReportKeyImageEntry>();
        }

        /// <summary>
        /// The bare constructor leaves the strings null and Quantity 0; this factory fills all four
        /// from DefaultValuesConfig instead.
        /// </summary>
        public static ReportKey GetNew()
        {
            return new ReportKey
            {
                Type = DefaultValuesConfig.DefaultReportKeyType,
                Status = DefaultValuesConfig.DefaultReportKeyStatus,
                Quantity = DefaultValuesConfig.DefaultReportKeyQuantity,
                Comments = DefaultValuesConfig.DefaultReportKeyComment
            };
        }
    }
}
