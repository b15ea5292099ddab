/*
 * Builds the absolute paths of the program's folders by joining the application-data root with
 * names from ConstantDirectoryNamesConfig, and nested folders by joining onto the parent's
 * property. Every folder property and method returns its path through directory(), so reading a
 * path also creates that folder and each parent folder in the chain. The changelog path is built
 * from the program's base directory instead.
 */
using System;
using System.IO;

namespace VcrApp.Code.Configs
{
    /// <summary>
    /// Folders and files of the program, under the user's application-data folder; the changelog stays beside the
    /// program. A folder is made when it is first asked for.
    /// </summary>
    public static class PathConfigs
    {
        /// <summary>
        /// Trailing slashes are trimmed so that appending "\\changelog.txt" adds exactly one
        /// separator.
        /// </summary>
        private static readonly string ProgramDirectory = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');

        private static readonly string AppDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + ConstantDirectoryNamesConfig.AppDataVcrDirectory;

        public static string LogsDirectory => directory(AppDataDirectory + ConstantDirectoryNamesConfig.Logs);

        public static string DatabasesDirectory => directory(AppDataDirectory + ConstantDirectoryNamesConfig.Data);

        /// <summary>
        /// Reading DatabasesDirectory here creates the data folder before the backups folder inside
        /// it.
        /// </summary>
        public static string BackupDatabasesDirectory => directory(DatabasesDirectory + ConstantDirectoryNamesConfig.Backups);

        public static string UsersDirectory => directory(DatabasesDirectory + ConstantDirectoryNamesConfig.Users);

        public static string ImagesDirectory => directory(AppDataDirectory + ConstantDirectoryNamesConfig.Images);

        public static string TempDirectory => directory(AppDataDirectory + ConstantDirectoryNamesConfig.Temp);

        public static string LocalizationsDirectory => directory(AppDataDirectory + ConstantDirectoryNamesConfig.Localization);

        /// <summary>
        /// The archive path is not passed through directory(), so only its localization folder is
        /// created, not the archive itself.
        /// </summary>
        public static string LocalizationArchive => LocalizationsDirectory + ConstantDirectoryNamesConfig.LocalizationArchive;

        public static string ChangelogFile => ProgramDirectory + "\\changelog.txt";

        public static string GetUserDirectory(string domain)
        {
            return directory(UsersDirectory + domain);
        }

        public static string GetUserBackupsDirectory(string domain)
        {
            // Creates the domain's user folder first, then its backups subfolder.
            return directory(GetUserDirectory(domain) + ConstantDirectoryNamesConfig.Backups);
        }

        public static string GetThumbsDirectory()
        {
            return directory(ImagesDirectory + ConstantDirectoryNamesConfig.Thumbs);
        }

        /// <summary>
        /// Directory.CreateDirectory does nothing when the folder already exists, so every read
        /// touches the file system but is harmless to repeat.
        /// </summary>
        private static string directory(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
