/*
 * Holds the active translation table and the list of localisation files, and applies a translation
 * by overwriting the static string fields of LocalizedContentConfig through reflection. The field
 * list is cached once in the static constructor. LoadLocalizationConfig or
 * PrepareDefaultLocalizationConfig fills the shared table, Translate reads it, and
 * SaveLocalisationConfig writes it out through LocalizationConfigSerializer.
 * DownloadFreshLocalizations fetches an archive, empties the target folder and unpacks the archive
 * there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using VcrUtilsLib.Comparers;
using VcrUtilsLib.Helpers.IO;

namespace VcrLocalization.Localization
{
    public static class LocalizationController
    {
        static LocalizationController()
        {
            _dictionary = new Dictionary<string, string>();
            serializer = new LocalizationConfigSerializer();
            Localizations = new Dictionary<string, string>();
            messagesProperties = typeof(LocalizedContentConfig).GetFields();
        }

        /// <summary>
        /// Maps the name attribute on each localisation file's root to that file's path;
        /// CheckForLocalization fills it.
        /// </summary>
        public static Dictionary<string, string> Localizations;

        private static FieldInfo[] messagesProperties;

        private static Dictionary<string, string> _dictionary;

        private static LocalizationConfigSerializer serializer;
        
        public static void CheckForLocalization(string path)
        {
            var locales = Directory.GetFiles(path).Where(x=>x.EndsWith(".xml"));
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            foreach (var item in locales)
            {
                doc.Load(item);
                // Files whose root has no name attribute are ignored, a later file with the same
                // name replaces the earlier path, and entries from earlier calls are kept.
                if (doc.DocumentElement.HasAttribute(LocalizationControllerConfig.NameAttribute))
                    Localizations[doc.DocumentElement.Attributes[LocalizationControllerConfig.NameAttribute].Value] = item;
                
            }
            Localizations.OrderBy(x => x.Value, AlphanumComparator.Instance);
        }

        public static void LoadLocalizationConfig(string path)
        {
            try
            {
                // Clearing empties the same instance that GetCurrentLocalizationConfig handed out
                // or SetLocalization received. With an empty path the method returns here with the
                // table empty, so Translate echoes its input and the fields keep their current
                // text.
                _dictionary.Clear();
                if (path == "") return;
                _dictionary = serializer.Deserialize(path);
                // Only fields named by a token change; tokens with unknown names stay in the table
                // but set no field.
                foreach (var property in messagesProperties)
                    if (_dictionary.ContainsKey(property.Name))
                    {
                        property.SetValue(null, _dictionary[property.Name]);
                        Console.WriteLine(property.GetValue(null));
                    }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing file, bad XML or an unknown source, is rethrown
                // wrapped, with the original as the inner exception.
                throw new Exception(Translate(LocalizedContentConfig.Exception_LocalizationLoadingFailed), ex);
            }
        }

        public static void PrepareDefaultLocalizationConfig()
        {
            _dictionary.Clear();
            foreach (var property in messagesProperties)
            {
                // Reads current values, so after a load this captures the loaded translation
                // rather than the built-in English text.
                var value = property.GetValue(null).ToString();
                _dictionary.Add(property.Name, value);
            }

        }

        /// <summary>
        /// Returns the live table, not a copy, so edits to it affect Translate and the next save.
        /// </summary>
        public static Dictionary<string, string> GetCurrentLocalizationConfig()
        {
            return _dictionary;
        }

        public static void SaveLocalisationConfig(string path, string name)
        {
            serializer.Serialize(_dictionary, path, name);
        }

        public static string Translate(string source)
        {
            // An unknown key returns the key itself.
            if (_dictionary.ContainsKey(source)) return _dictionary[source];
            else return source;
        }

        public static void SetLocalization(Dictionary<string, string> dictionary)
        {
            _dictionary = dictionary;
        }

        public static void DownloadFreshLocalizations(string localizationsDestination, string localizationsSource, string localizationsFolder)
        {
            ConsoleHelper.WriteLine("Try to download fresh localizations");
            if (Download(localizationsDestination, localizationsSource))
            {
                ConsoleHelper.WriteLine("Downloaded, ok, prepare folder");
                // Old files are deleted before unpacking, so the folder afterwards holds the
                // unpacked files plus the archive if it sits there.
                PrepareFolder(localizationsDestination, localizationsFolder);
                ConsoleHelper.WriteLine("Decompression");
                CompressionHelper.DecompressToDirectory(localizationsDestination, localizationsFolder, null);
                ConsoleHelper.WriteLine("Done");
            }
            else
                ConsoleHelper.WriteLine("Cant download fresh localizations");
        }

        private static bool Download(string localizationsDestination, string localizationsSource)
        {
            try
            {
                var client = new System.Net.WebClient();
                client.DownloadFile(localizationsSource, localizationsDestination);
                return true;
            }
            catch (Exception)
            {
                // Any download error becomes false, so the caller only logs and the existing
                // folder is left as it was.
                return false;
            }
        }

        private static void PrepareFolder(string localizationsDestination, string localizationsFolder)
        {
            var folder = Directory.GetFiles(localizationsFolder).ToList();
            // Removal compares path strings exactly, so the archive is spared only if
            // localizationsDestination is spelled the way GetFiles returns it; subfolders are
            // never touched.
            folder.Remove(localizationsDestination);
            foreach (var file in folder)
                File.Delete(file);
        }
    }
}
