/*
 * Polls a file until it can be opened exclusively for reading, sleeping between tries and giving
 * up with a TimeoutException. CheckImageLength runs that wait before it opens the file to read its
 * size.
 */
namespace VcrUtilsLib.Helpers.IO
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Threading;

    /// <summary>
    /// Проверяет файлы для чтения
    /// </summary>
    public static class FilesCheckingHelper
    {
        /// <summary>
        /// Ждет доступности файла
        /// </summary>
        /// <param name="path"> Полный путь </param>
        /// <param name="sleepTime"> Время ожидания </param>
        /// <param name="maxTryNumber"> Количество </param>
        public static void WaitForFile(string path, int sleepTime, int maxTryNumber)
        {
            int count = 0;

            // Example with maxTryNumber 5: failed checks 1 to 5 each sleep, and the sixth failure
            // makes count 6 and throws, so there are at most six checks and five sleeps.
            while (!CheckFileAccess(path))
            {
                count++;

                if (count > maxTryNumber)
                {
                    throw new TimeoutException("File access waiting timeout: " + path);
                }

                Thread.Sleep(sleepTime);
            }
        }

        /// <summary>
        /// Проверяет, что файл доступен
        /// </summary>
        /// <param name="source"> Полный путь </param>
        /// <returns> Результат проверки </returns>
        public static bool CheckFileAccess(string source)
        {
            try
            {
                // FileShare.None makes the open fail while any other handle to the file is open,
                // which is how access is detected.
                using (File.Open(source, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return true;
                }
            }
            catch (IOException ioex)
            {
                if (!IsFileLocked(ioex))
                {
                    return true;
                }

                return false;
            }
        }

        private static bool IsFileLocked(IOException exception)
        {
            // The low 16 bits of the HRESULT hold the Win32 error code, and only codes 32 and 33
            // count as a lock.
            int errorCode = Marshal.GetHRForException(exception) & 0x0000FFFF;

            return errorCode == 32 || errorCode == 33;
        }

        /// <summary>
        /// Проверяет длинну изображения
        /// </summary>
        /// <param name="source"> Полный путь к файлу изображения </param>
        /// <returns> Длинна </returns>
        public static long CheckImageLength(this string source)
        {
            // Waits for up to five 200 ms sleeps, about one second, before opening the file.
            WaitForFile(source, 200, 5);

            using (FileStream fs = File.Open(source, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                return fs.Length;
            }
        }
    }
}
