/*
 * Round-trips a temporary directory through CompressionHelper. It builds a source tree holding a
 * text file and a nested binary file, compresses it into one archive, extracts it into an empty
 * folder and checks that both files come back. A fresh GUID in the folder name keeps separate runs
 * apart.
 */
using System;
using System.IO;
using VcrUtilsLib.Helpers.IO;
using Xunit;

namespace VcrApp.Tests.Libraries
{
    public class CompressionHelperTests
    {
        [Fact]
        public void DirectoryRoundTripsThroughTheArchive()
        {
            var root = Path.Combine(Path.GetTempPath(), "vcrzip" + Guid.NewGuid().ToString("N"));
            var source = Path.Combine(root, "in");
            var target = Path.Combine(root, "out");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            Directory.CreateDirectory(target);
            File.WriteAllText(Path.Combine(source, "English.xml"), "<localization name=\"English\"/>");
            // The nested folder and the 100000-byte file check that subdirectories and larger
            // contents survive, not only one small file.
            File.WriteAllBytes(Path.Combine(source, "sub", "big.bin"), new byte[100000]);

            var archive = Path.Combine(root, "localization.rar");
            // Both calls get null as their third argument.
            CompressionHelper.CompressDirectory(source, archive, null);
            CompressionHelper.DecompressToDirectory(archive, target, null);

            Assert.Equal("<localization name=\"English\"/>", File.ReadAllText(Path.Combine(target, "English.xml")));
            Assert.Equal(100000, File.ReadAllBytes(Path.Combine(target, "sub", "big.bin")).Length);
        }
    }
}
