/*
 * A link row that joins a FunctionalInspection to an ImageEntry, with an Order value for the
 * image's position among that inspection's images.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VcrApp.Entities.ReportEntities
{
    public class FunctionalInspectionImageEntry : IImageRelationContainer<FunctionalInspection, string>
    {
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public string id { get; set; }

        public FunctionalInspection Owner { get; set; }
        public ImageEntry ImageEntry { get; set; }

        [ForeignKey("Owner")]
        public string Owner_Id { get; set; }

        [ForeignKey("ImageEntry")]
        public string ImageEntry_Id { get; set; }

        public long Order { get; set; }

        public FunctionalInspectionImageEntry()
        {
            // Each new link gets its own GUID string key, because DatabaseGeneratedOption.None
            // leaves key creation to the code.
            id = Guid.NewGuid().ToString();
        }
    }
}
