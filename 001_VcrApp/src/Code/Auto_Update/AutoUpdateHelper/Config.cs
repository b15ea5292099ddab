/*
 * Holds the auto-update settings: whether updating is on, the URL of the remote file list, the
 * installer URL, and the hashes of the files installed beside the running program. The constructor
 * fills every field itself. It builds both URLs from one fixed base and scans the application base
 * directory through FilesInfoUtility, so a plain new Config() is already complete. LoadConfig and
 * SaveConfig round-trip the object through XmlSerializer.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using VcrApp.Code.Configs;

namespace VcrApp.Code.Auto_Update.AutoUpdateHelper
{
    public class Config
    {
        private bool enabled = true;
        private string serverUrl = string.Empty;
        private string installerUrl = string.Empty;
        private List<LocalFile> updateFileList = new List<LocalFile>();

        /// <summary>
        /// Has a private setter, and XmlSerializer writes only public read-write properties, so
        /// this is left out of saved files and is always taken from the running domain.
        /// </summary>
        public string SystemBinPath { get; private set; }

        public Config()
        {
            SystemBinPath = System.AppDomain.CurrentDomain.BaseDirectory;

            string configBase = "http://updates.example/vir/";
            serverUrl = configBase + "/" + "virfiles.xml";
            installerUrl = configBase + "/" + "virsetup.exe";
            updateFileList = FilesInfoUtility.GetLocalFilesInfo(SystemBinPath);
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public string ServerUrl
        {
            get { return serverUrl; }
            set { serverUrl = value; }
        }

        public string InstallerUrl
        {
            get { return installerUrl; }
            set { installerUrl = value; }
        }

        public List<LocalFile> UpdateFileList
        {
            get { return updateFileList; }
            set { updateFileList = value; }
        }

        public static Config LoadConfig(string file)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof (Config));
            StreamReader streamReader = new StreamReader(file);
            // Deserialize runs the parameterless constructor first, so the base directory is
            // scanned and hashed even when the file supplies its own list.
            var config = xmlSerializer.Deserialize(streamReader) as Config;
            streamReader.Close();
            return config;
        }

        public void SaveConfig(string file)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof (Config));
            StreamWriter streamWriter = new StreamWriter(file);
            xmlSerializer.Serialize(streamWriter, this);
            streamWriter.Close();
        }
    }
}
