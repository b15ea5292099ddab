/*
 * One installed file as a relative path and its MD5 hex hash, stored as XML attributes; the empty
 * constructor lets XmlSerializer create instances when Config is loaded.
 */
using System.Xml.Serialization;

namespace VcrApp.Code.Auto_Update.AutoUpdateHelper
{
    public class LocalFile
    {
        private string path = "";
        private string hash = "";

        [XmlAttribute("path")]
        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        [XmlAttribute("hash")]
        public string Hash
        {
            get { return hash; }
            set { hash = value; }
        }

        public LocalFile(string path, string hash)
        {
            this.path = path;
            this.hash = hash;
        }

        public LocalFile()
        {
        }
    }
}
