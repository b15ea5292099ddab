/*
 * One entry of the downloaded update list, read from a node's path and hash attributes; if either
 * attribute is missing, the constructor throws a NullReferenceException.
 */
using System.Xml;

namespace VcrApp.Code.Auto_Update.AutoUpdateHelper
{
    public class RemoteFile
    {
        private string path = "";
        private string hash = "";

        public string Path
        {
            get { return path; }
        }

        public string Hash
        {
            get { return hash; }
        }

        public RemoteFile(XmlNode node)
        {
            path = node.Attributes["path"].Value;
            hash = node.Attributes["hash"].Value;
        }
    }
}
