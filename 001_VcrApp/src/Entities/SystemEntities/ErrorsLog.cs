using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VcrApp.Entities.SystemEntities
{
    public class ErrorsLog
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long id { get; set; }

        public DateTime DateTime { get; set; }
        public string Message { get; set; }
        public string ExceptionName { get; set; }
    }
}
