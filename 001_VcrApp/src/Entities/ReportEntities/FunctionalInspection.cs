/*
 * One component check of a report: component, status and comments, plus its images. Only those
 * three text fields are serialized; Id, Order, ReportId and the images are SerializeIgnore. Id is
 * a new GUID string set in the constructor and stored as given, since the database does not
 * generate it.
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
    public class FunctionalInspection : IImagesContainingEntity<FunctionalInspectionImageEntry>
    {
        [SerializeIgnore]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public string Id { get; set; }

        public string Component { get; set; }
        public string Status { get; set; }
        public string Comments { get; set; }

        [SerializeIgnore]
        public long Order { get; set; }

        [SerializeIgnore]
        public string ReportId { get; set; }

        [SerializeIgnore]
        public virtual ObservableCollection<FunctionalInspectionImageEntry> ImagesEntries { get; set; }

        public FunctionalInspection()
        {
            Id = Guid.NewGuid().ToString();
            ImagesEntries = new ObservableCollection<FunctionalInspectionImageEntry>();
        }

        /// <summary>
        /// Unlike the bare constructor, which leaves all three text fields null, this fills
        /// component and status with the not-specified text and comments with an empty string.
        /// </summary>
        public static FunctionalInspection GetNew()
        {
            return new FunctionalInspection
            {
                Component = Constants.NotSpecifiedString,
                Status = Constants.NotSpecifiedString,
                Comments = string.Empty
            };
        }
    }
}
