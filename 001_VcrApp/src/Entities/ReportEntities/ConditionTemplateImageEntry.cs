/*
 * A link row that joins a ConditionTemplate to an ImageEntry, with an Order value for the image's
 * position. Each foreign-key string names the navigation property it backs.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VcrApp.Entities.ReportEntities
{
    public class ConditionTemplateImageEntry : IImageRelationContainer<ConditionTemplate, string>
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public string id { get; set; }

        public ConditionTemplate Owner { get; set; }
        public ImageEntry ImageEntry { get; set; }

        [ForeignKey("Owner")]
        public string Owner_Id { get; set; }

        [ForeignKey("ImageEntry")]
        public string ImageEntry_Id { get; set; }


        public long Order { get; set; }

        public ConditionTemplateImageEntry()
        {
            // The key is a fresh GUID string set here, because the database does not generate it.
            id = Guid.NewGuid().ToString();
        }
    }
}
