/*
 * Path fragments kept as mutable static strings. Each one except LocalizationArchive starts with a
 * backslash, so plain string concatenation onto a base directory gives a full path.
 * Path.Combine(base, Data) would instead return only the fragment, because a leading backslash
 * makes it rooted.
 */
namespace VcrApp.Code.Configs {
    public static class ConstantDirectoryNamesConfig {
        public static string Data = "\\data";
        public static string Images = "\\images";
        public static string Thumbs = "\\thumbs";
        public static string Logs = "\\nlogs";
        public static string AppDataVcrDirectory = "\\.Elroren\\VCR";
        public static string Users = "\\users\\";
        public static string Temp = "\\temp\\";
        public static string Backups = "\\backups\\";
        public static string Localization = "\\localization\\";
        public static string LocalizationArchive = "localization.rar";
    }
}
