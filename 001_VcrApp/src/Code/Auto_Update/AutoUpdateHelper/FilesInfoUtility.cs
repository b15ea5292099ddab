/*
 * Builds the list of installed files and their MD5 hashes, which Config holds and AutoUpdater
 * compares with the remote list. GetLocalFilesInfo takes the files directly in the given folder
 * and those one level down, naming the latter "subfolder\name". It passes each batch to
 * GetFilesInfo along with a single shared MD5 instance, which it disposes in the finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using VcrUtilsLib;
using LogsController = VcrUtilsLib.LogsController;

namespace VcrApp.Code.Auto_Update.AutoUpdateHelper
{
    public class FilesInfoUtility
    {
        public static List<LocalFile> GetLocalFilesInfo(string path)
        {
            var md5 = MD5.Create();

            List<LocalFile> localFiles = new List<LocalFile>();

            try
            {
                var dirInfo = new DirectoryInfo(path);
                var files = dirInfo.GetFiles().Select(x => x.Name).ToList();

                var directories = dirInfo.GetDirectories().ToList();

                localFiles.AddRange(GetFilesInfo(files, md5, path));

                foreach (var directoryInfo in directories)
                {
                    // Deeper subfolders are not visited; this hashes just the files directly
                    // inside each first-level directory.
                    localFiles.AddRange(GetFilesInfo(directoryInfo.GetFiles().Select(x => directoryInfo.Name + @"\" + x.Name).ToList(), md5, path));
                }

                return localFiles;
            }
            catch (Exception exc)
            {
                // A failure while listing folders ends the scan, but the entries gathered so far
                // are still returned instead of an empty list.
                LogsController.LogsController.Write(typeof(FilesInfoUtility), exc);
                return localFiles;
            }
            finally
            {
                md5.Dispose();
            }
        }

        public static List<LocalFile> GetFilesInfo(List<string> files, MD5 md5, string appFolder)
        {
            List<LocalFile> localFiles = new List<LocalFile>();

            foreach (var fileName in files)
            {
                try
                {
                    string filesInfo = "";
                    using (FileStream fs = System.IO.File.OpenRead(appFolder + @"\" + fileName))
                    {
                        byte[] md5b = md5.ComputeHash(fs);
                        // Each byte becomes two lowercase hex digits, e.g. 0x0A gives "0a", so a
                        // 16-byte MD5 yields a 32-character string.
                        foreach (byte b in md5b)
                            filesInfo += string.Format("{0:x2}", b);
                    }

                    localFiles.Add(new LocalFile(fileName, filesInfo));
                }
                catch (Exception exc)
                {
                    // A file that cannot be opened or read is logged and left out, and the loop
                    // goes on with the next name.
                    LogsController.LogsController.Write(typeof(FilesInfoUtility), exc);
                }
            }

            return localFiles;
        }
    }
}
