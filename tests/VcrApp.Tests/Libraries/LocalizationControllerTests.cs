/*
 * Exercises LocalizationController against translation XML files written to temporary locations.
 * CheckForLocalization scans a directory into the static Localizations map, which goes from
 * language name (the root's name attribute) to file path. LoadLocalizationConfig reads one file
 * and writes its translations into the static LocalizedContentConfig strings. Because this state
 * is static and shared across tests, the tests restore OkString or clear the map in finally
 * blocks.
 */
using System;
using System.IO;
using System.Linq;
using VcrLocalization.Localization;
using Xunit;

namespace VcrApp.Tests.Libraries
{
    public class LocalizationControllerTests
    {
        [Fact]
        public void LoadsATranslationFileAndSwitchesToAnother()
        {
            var dir = Path.Combine(Path.GetTempPath(), "vcrloc" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The French file leaves CancelString without a translate attribute. notes.xml has a
            // root other than localization, so the scan must leave it out of the map.
            File.WriteAllText(Path.Combine(dir, "fr.xml"), "<localization name=\"Francais\"><token source=\"OkString\" translate=\"D'accord\"/><token source=\"CancelString\"/></localization>");
            File.WriteAllText(Path.Combine(dir, "de.xml"), "<localization name=\"Deutsch\"><token source=\"OkString\" translate=\"Gut\"/></localization>");
            File.WriteAllText(Path.Combine(dir, "notes.xml"), "<notes/>");
            // OkString is saved before loading so the finally block can put back the value other
            // tests rely on.
            var ok = LocalizedContentConfig.OkString;
            try
            {
                LocalizationController.CheckForLocalization(dir);
                Assert.False(LocalizationController.Localizations.ContainsValue(Path.Combine(dir, "notes.xml")));

                LocalizationController.LoadLocalizationConfig(LocalizationController.Localizations["Francais"]);
                Assert.Equal("D'accord", LocalizedContentConfig.OkString);
                // A token without translate falls back to its default text, here Cancel, in the
                // current configuration.
                Assert.Equal("Cancel", LocalizationController.GetCurrentLocalizationConfig()["CancelString"]);

                // Loading a second file replaces the values set by the first.
                LocalizationController.LoadLocalizationConfig(LocalizationController.Localizations["Deutsch"]);
                Assert.Equal("Gut", LocalizedContentConfig.OkString);
            }
            finally
            {
                LocalizedContentConfig.OkString = ok;
                LocalizationController.Localizations.Clear();
            }
        }

        [Fact]
        public void ABrokenTranslationFileIsReportedAsALoadingFailure()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "<localization name=\"Broken\"><token source=\"NoSuchKey\"/></localization>");

            // Assert.Throws needs the exact Exception type, so an unknown token source must raise
            // a plain Exception carrying the localized loading-failure message, not a derived
            // type.
            var error = Assert.Throws<Exception>(() => LocalizationController.LoadLocalizationConfig(file));
            Assert.Equal(LocalizedContentConfig.Exception_LocalizationLoadingFailed, error.Message);
        }

        [Fact]
        public void TwoTranslationFilesOfOneLanguageDoNotStopTheScan()
        {
            var dir = Path.Combine(Path.GetTempPath(), "vcrloc" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "de.xml"), "<localization name=\"Deutsch\"><token source=\"OkString\" translate=\"Gut\"/></localization>");
            // Two files share the name Deutsch. The scan must keep going past the duplicate, so
            // Francais is still registered and Deutsch appears once among the keys.
            File.WriteAllText(Path.Combine(dir, "de2.xml"), "<localization name=\"Deutsch\"><token source=\"OkString\" translate=\"Gut\"/></localization>");
            File.WriteAllText(Path.Combine(dir, "fr.xml"), "<localization name=\"Francais\"><token source=\"OkString\" translate=\"D'accord\"/></localization>");
            try
            {
                LocalizationController.CheckForLocalization(dir);
                Assert.Equal(new[] { "Deutsch", "Francais" }, LocalizationController.Localizations.Keys.OrderBy(x => x));
            }
            finally
            {
                LocalizationController.Localizations.Clear();
            }
        }

        [Fact]
        public void ATranslationFileWithACommentIsLoaded()
        {
            var file = Path.GetTempFileName();
            // An XML comment between elements must be skipped rather than read as a token.
            File.WriteAllText(file, "<localization name=\"Francais\"><!-- buttons --><token source=\"OkString\" translate=\"D'accord\"/></localization>");
            var ok = LocalizedContentConfig.OkString;
            try
            {
                LocalizationController.LoadLocalizationConfig(file);
                Assert.Equal("D'accord", LocalizedContentConfig.OkString);
            }
            finally
            {
                LocalizedContentConfig.OkString = ok;
            }
        }
    }
}
