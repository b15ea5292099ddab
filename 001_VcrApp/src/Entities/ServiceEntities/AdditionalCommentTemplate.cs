/*
 * Named additional-comment text template, a row keyed by int id in the look-ups database.
 */
using System.ComponentModel.DataAnnotations;

namespace VcrApp.Entities.ServiceEntities
{
    public class AdditionalCommentTemplate : ITemplate
    {
        [Key]
        public int id { get; set; }

        public string name { get; set; }
        public string value { get; set; }
    }
}
