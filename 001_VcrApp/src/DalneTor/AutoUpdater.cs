/*
 * Checks the installed files against a remote XML list and, when they differ, opens the download
 * dialog that drives Updater. Update fetches the list from Config.ServerUrl and maps each child
 * element of the root to a RemoteFile keyed by its path. It reads the installer size and version
 * from root attributes, then records a conflict for each remote file that is missing locally or
 * whose hash matches no local entry. Installer and migration URLs are read and handed to the
 * dialog just when there is a conflict. Load and parse failures are logged and rethrown with
 * translated messages.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using VcrApp.Code.Auto_Update.AutoUpdateHelper;
using VcrApp.Code.Controllers;
using VcrLocalization.Localization;

namespace DalneTor
{
    public class AutoUpdater : VcrApp.Code.Auto_Update.AutoUpdateHelper.IAutoUpdater
    {
        private Config config;
        private bool bDownload;
        private XmlDocument document;
        private bool bNeedRestart = true;
        private string installerUrl;
        private int installerSize;
        private string migrationConfigUrl;
        private string version = "";

        public AutoUpdater()
        {
            // Config's constructor hashes the installed files here, once per AutoUpdater instance.
            config = new Config();
            document = new XmlDocument();
            // A null XmlResolver keeps XmlDocument from fetching external resources referenced by
            // the downloaded document.
            document.XmlResolver = null;
        }

        public void Update()
        {
            Dictionary<string, RemoteFile> remoteFiles = null;

            if (!config.Enabled)
                return;

            try
            {
                LoadDocument(config.ServerUrl);
            }
            catch (Exception exc)
            {
                VcrUtilsLib.LogsController.LogsController.Write(GetType(), exc);
                throw new Exception(LocalizationController.Translate(LocalizedContentConfig.Exception_FilesDownloadingAreFailed) + ' ' + "(" + exc.Message + ")");
            }

            try
            {
                // A missing attribute, a non-numeric size or a repeated path throws here and is
                // reported as a list parsing error.
                remoteFiles = ParseRemoteXml();
                installerSize = getSize();
                version = getVersion();
            }
            catch (Exception exc)
            {
                VcrUtilsLib.LogsController.LogsController.Write(GetType(), exc);
                throw new Exception(LocalizationController.Translate(LocalizedContentConfig.Exception_FilesListParsingError)
                    + " (" + exc.Message + ")");
            }

            List<string> conflicts = CheckFiles(remoteFiles);

            if (conflicts.Count > 0)
            {
                installerUrl = getUrl();
                migrationConfigUrl = getMigrationConfigUrl();

                StartUpdate(conflicts, version);
            }
        }

        private List<string> CheckFiles(Dictionary<string, RemoteFile> remoteFiles)
        {
            List<string> conflicts = new List<string>();

            foreach (KeyValuePair<string, RemoteFile> rf in remoteFiles)
            {
                // Several local entries can match one remote path, because suffix matches count
                // too; the file passes if any of them has the remote hash.
                var localRelative = config.UpdateFileList.Where(x=> IsSamePath(rf.Key, x.Path)).ToArray();

                if (!localRelative.Any())
                {
                    conflicts.Add(LocalizationController.Translate(LocalizedContentConfig.NotFoundString) + ": '" + rf.Key + "'");
                }
                else
                {
                    var localRelativeHasWrongHash = localRelative;
                    // Hashes are compared case-sensitively and local hashes are lowercase hex, so
                    // a remote hash matches only when written in that same form.
                    if (!localRelativeHasWrongHash.Any(x=> x.Hash.Equals(rf.Value.Hash)))
                    {
                        conflicts.Add(LocalizationController.Translate(LocalizedContentConfig.WrongHashString) + " '" + rf.Key + "'");
                    }
                }
            }

            return conflicts;
        }

        /// <summary>
        /// Paths match when identical, or when the remote path ends with the local one at a folder
        /// boundary. Example: remote bin\app.dll against local app.dll checks index 11-7-1=3, a
        /// backslash, so true; myapp.dll against app.dll finds 'y' before and 'a' first, so false.
        /// </summary>
        private static bool IsSamePath(string remotePath, string localPath)
        {
            if (string.Equals(remotePath, localPath, StringComparison.Ordinal))
                return true;
            if (string.IsNullOrEmpty(localPath) || !remotePath.EndsWith(localPath, StringComparison.Ordinal))
                return false;
            char before = remotePath[remotePath.Length - localPath.Length - 1];
            char first = localPath[0];
            return before == '/' || before == '\\' || first == '/' || first == '\\';
        }

        private void StartUpdate(List<string> conflicts, string version)
        {
            var downloadConfirmationWindow = ServiceDialogsController.GetDownloadConfirmationWindow();
            try
            {
                downloadConfirmationWindow.Updater.Version = version;
                downloadConfirmationWindow.Updater.Conflicts  = conflicts;
                downloadConfirmationWindow.Updater.MigrationConfigUrl = migrationConfigUrl;
                downloadConfirmationWindow.Updater.InstallerUrl = installerUrl;
                // ShowDialog runs on the window's dispatcher thread and Invoke waits for it, so
                // Update does not return until the dialog closes.
                downloadConfirmationWindow.Dispatcher.Invoke(new Action(() =>
                {
                    downloadConfirmationWindow.ShowDialog();
                }));
            }
            catch (Exception exc)
            {
                VcrUtilsLib.LogsController.LogsController.Write(GetType(), exc);
                
                throw new Exception(LocalizationController.Translate(LocalizedContentConfig.Exception_DownloadingAreFailed) + " (" + exc.Message + ")");
            }
        }

        private int getSize()
        {
            int size = Convert.ToInt32(document.DocumentElement.Attributes["installerSize"].Value);
            return size;
        }

        private string getVersion()
        {
            string value = document.DocumentElement.Attributes["version"].Value;
            return value;
        }

        private string getUrl()
        {
            // Read outside Update's try blocks, so a missing attribute here propagates straight to
            // the caller without the parsing-error wrapper.
            string value = document.DocumentElement.Attributes["installerUrl"].Value.ToString();
            return value;
        }

        private string getMigrationConfigUrl()
        {
            string value = document.DocumentElement.Attributes["migrationConfigUrl"].Value;
            return value;
        }

        private void LoadDocument(String xml)
        {
            System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(xml);
            System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();

            using (var stream = new System.IO.StreamReader(response.GetResponseStream(), new UTF8Encoding(false)))
                document.Load(stream);
        }

        private Dictionary<string, RemoteFile> ParseRemoteXml()
        {
            var remoteFiles = new Dictionary<string, RemoteFile>();

            // Each child node is expected to be an element with a path attribute; Dictionary.Add
            // throws when a path appears twice.
            foreach (XmlNode xmln in document.DocumentElement.ChildNodes)
            {
                var path = xmln.Attributes["path"];
                remoteFiles.Add(path.Value, new RemoteFile(xmln));
            }

            return remoteFiles;
        }
        
    }
}
