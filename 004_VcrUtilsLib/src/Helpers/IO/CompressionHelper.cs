/*
 * Packs a directory tree into one GZip-compressed file of back-to-back entries and unpacks it
 * again. Each entry is a 4-byte name length in characters, that many 2-byte UTF-16 code units of
 * the relative path, a 4-byte content length and the content bytes, all written with BitConverter
 * in machine byte order. CompressDirectory writes entries through CompressFile, and
 * DecompressToDirectory calls DecompressFile until it reports a clean end of the stream.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace VcrUtilsLib.Helpers.IO
{
    public static class CompressionHelper
    {

        /// <summary>
        /// An entry for "a\b.txt" with 10 bytes of content takes 4 + 14 + 4 + 10 = 32 bytes before
        /// compression. The whole file is read into memory first.
        /// </summary>
        private static void CompressFile(string sDir, string sRelativePath, GZipStream zipStream)
        {
            //Compress file name
            char[] chars = sRelativePath.ToCharArray();
            zipStream.Write(BitConverter.GetBytes(chars.Length), 0, sizeof(int));
            foreach (char c in chars)
                zipStream.Write(BitConverter.GetBytes(c), 0, sizeof(char));

            //Compress file content
            byte[] bytes = File.ReadAllBytes(Path.Combine(sDir, sRelativePath));
            zipStream.Write(BitConverter.GetBytes(bytes.Length), 0, sizeof(int));
            zipStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Stream.Read, and GZipStream in particular, may return fewer bytes than requested, so
        /// this loops until count is reached or Read returns 0 at the end of the stream.
        /// </summary>
        private static int ReadFully(Stream stream, byte[] buffer, int count)
        {
            int total = 0;
            while (total < count)
            {
                int read = stream.Read(buffer, total, count - total);
                if (read == 0)
                    break;
                total += read;
            }
            return total;
        }

        private static bool DecompressFile(string sDir, GZipStream zipStream, ProgressDelegate progress)
        {
            //Decompress file name
            byte[] bytes = new byte[sizeof(int)];
            // Fewer than 4 bytes here is the normal end of the archive and returns false. A short
            // read later in an entry means a truncated archive and throws.
            int Readed = ReadFully(zipStream, bytes, sizeof(int));
            if (Readed < sizeof(int))
                return false;

            int iNameLen = BitConverter.ToInt32(bytes, 0);
            bytes = new byte[sizeof(char)];
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < iNameLen; i++)
            {
                if (ReadFully(zipStream, bytes, sizeof(char)) < sizeof(char))
                    throw new InvalidDataException("Unexpected end of archive.");
                char c = BitConverter.ToChar(bytes, 0);
                sb.Append(c);
            }
            string sFileName = sb.ToString();
            if (progress != null)
                progress(sFileName);

            //Decompress file content
            bytes = new byte[sizeof(int)];
            if (ReadFully(zipStream, bytes, sizeof(int)) < sizeof(int))
                throw new InvalidDataException("Unexpected end of archive.");
            int iFileLen = BitConverter.ToInt32(bytes, 0);
            // A negative length would make the array allocation fail, so it is rejected as corrupt
            // data first.
            if (iFileLen < 0)
                throw new InvalidDataException("Invalid entry length in archive.");

            bytes = new byte[iFileLen];
            if (ReadFully(zipStream, bytes, bytes.Length) < iFileLen)
                throw new InvalidDataException("Unexpected end of archive.");

            // GetFullPath resolves '..' segments. The root gets a trailing separator so that a
            // sibling such as "out2" does not pass as inside "out". An empty name resolves to the
            // root itself and is rejected too.
            string sFilePath = Path.GetFullPath(Path.Combine(sDir, sFileName));
            string sRootDir = Path.GetFullPath(sDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!sFilePath.StartsWith(sRootDir, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("Archive entry is outside the target directory.");
            string sFinalDir = Path.GetDirectoryName(sFilePath);
            if (!Directory.Exists(sFinalDir))
                Directory.CreateDirectory(sFinalDir);

            // FileMode.Create overwrites any existing file at the path.
            using (FileStream outFile = new FileStream(sFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                outFile.Write(bytes, 0, iFileLen);

            return true;
        }



        public static void CompressDirectory(string sInDir, string sOutFile, ProgressDelegate progress)
        {
            string[] sFiles = Directory.GetFiles(sInDir, "*.*", SearchOption.AllDirectories);
            // Length of the prefix to strip, counting the separator: for "data" it is 5, so
            // "data\x.txt" becomes "x.txt".
            int iDirLen = sInDir[sInDir.Length - 1] == Path.DirectorySeparatorChar ? sInDir.Length : sInDir.Length + 1;

            using (FileStream outFile = new FileStream(sOutFile, FileMode.Create, FileAccess.Write, FileShare.None))
                using (GZipStream str = new GZipStream(outFile, CompressionMode.Compress))
                        foreach (string sFilePath in sFiles)
                        {
                            string sRelativePath = sFilePath.Substring(iDirLen);
                            if (progress != null)
                                progress(sRelativePath);
                            CompressFile(sInDir, sRelativePath, str);
                        }
        }

        public static void DecompressToDirectory(string sCompressedFile, string sDir, ProgressDelegate progress)
        {
            using (FileStream inFile = new FileStream(sCompressedFile, FileMode.Open, FileAccess.Read, FileShare.None))
                using (GZipStream zipStream = new GZipStream(inFile, CompressionMode.Decompress, true))
                    while (DecompressFile(sDir, zipStream, progress)) ;
        }

        public delegate void ProgressDelegate(string sMessage);
    }
}
