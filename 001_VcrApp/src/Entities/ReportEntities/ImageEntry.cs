/*
 * An entity for one stored image. It holds a GUID key, local and global id strings, vehicle ids
 * and an order, plus lists of the link rows that attach it to condition templates, report keys and
 * functional inspections. One image can therefore appear under several owners.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VcrUtilsLib.Attributes;

namespace VcrApp.Entities.ReportEntities
{
    public class ImageEntry
    {
        [SerializeIgnore]
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public string Id { get; set; }

        public string LocalId { get; set; }
        public long vehicle_id { get; set; }
        public string GlobalId { get; set; }

        public long VehicleId { get; set; }

        public long Order { get; set; }

        /// <summary>
        /// These lists are the reverse side of each link entity's ImageEntry navigation property.
        /// </summary>
        public virtual List<ConditionTemplateImageEntry> Templates { get; set; }
        public virtual List<ReportKeyImageEntry> Keys { get; set; }
        public virtual List<FunctionalInspectionImageEntry> FunctionalInspections { get; set; }

        public ImageEntry()
        {
            // The lists start empty rather than null, so callers can add links right away.
            Id = Guid.NewGuid().ToString();
            LocalId = string.Empty;
            GlobalId = string.Empty;
            Templates = new List<ConditionTemplateImageEntry>();
            Keys = new List<ReportKeyImageEntry>();
            FunctionalInspections = new List<FunctionalInspectionImageEntry>();
        }
    }
}
