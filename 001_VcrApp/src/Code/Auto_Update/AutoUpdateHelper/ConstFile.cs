/*
 * Gathers fixed names for the update process: attribute keys of the remote update list, and the
 * temporary paths where the installer and data-migration file are downloaded. Paths are joined by
 * plain concatenation with PathConfigs.TempDirectory, so they assume that string ends with a
 * separator.
 */
using VcrApp.Code.Configs;

namespace VcrApp.Code.Auto_Update.AutoUpdateHelper
{
    public class ConstFile
    {
        public const string INSTALLERVERSIONKEY = "version";
        public const string DATAMIGRATIONFILENAME = "datamigration.xml";

        public static readonly string TEMPFOLDERNAME = PathConfigs.TempDirectory;
        public static readonly string DATAMIGRATIONFILEPATH = TEMPFOLDERNAME + DATAMIGRATIONFILENAME;


        public const string INSTALLERFILENAME = "installer.exe";
        public static readonly string INSTALLERPATH = TEMPFOLDERNAME + INSTALLERFILENAME;
        public const string CONFIGFILEKEY = "config_";
        public const string INSTALLERSIZEKEY = "installerSize";
        public const string INSTALLERURLKEY = "installerUrl";
        public const string DATAMIGRATIONURLKEY = "migrationConfigUrl";
        public const string PATHKEY = "path";
        public const string REMOTEFILEKEY = "RemoteFile";
        public const string HASHKEY = "hash";
    }
}
