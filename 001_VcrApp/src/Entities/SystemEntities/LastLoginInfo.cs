using System;
using System.ComponentModel.DataAnnotations;

namespace VcrApp.Entities.SystemEntities
{
    public class LastLoginInfo
    {
        [Key]
        public long id { get; set; }

        public string domain { get; set; }
        public string login { get; set; }
        public string rsapass { get; set; }
        public string localization { get; set; }
        public DateTime timeStamp { get; set; }
    }
}
