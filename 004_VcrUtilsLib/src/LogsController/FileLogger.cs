/*
 * Appends plain and exception log entries to one text file and echoes each written entry through
 * ConsoleHelper. The file name is fixed from the current date whenever SetPath runs. Write
 * failures are reported through ConsoleHelper instead of being thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using VcrUtilsLib.Configs;
using VcrUtilsLib.Helpers;
using VcrUtilsLib.Helpers.IO;
using VcrUtilsLib.LogsController.Abstractions;

namespace VcrUtilsLib.LogsController
{
    class FileLogger : IErrorLogDestination
    {
        private string filename;

        public FileLogger()
        {
            var directory = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "defaultLogLocation");

            try
            {
                Directory.CreateDirectory(directory);
            }
            catch (Exception ex)
            {
                ConsoleHelper.WriteLine("CANT CREATE LOG DIRECTORY: " + directory + " -> " + ex.Message);
            }

            SetPath(directory);
        }

        public void SetPath(string directory)
        {
            // The date is taken here and not on each write, so entries keep going to this day's
            // file until SetPath is called again.
            filename = directory + "\\" + DateTimeHelper.ToDayOfMonthAndYearString(DateTime.Now) + ".txt";
        }

        public void Write(string s)
        {
            // Produces "[time]: CUSTOM MESSAGE (text)" on a new line, where argument 0 is the
            // message.
            var result = Environment.NewLine + String.Format("[{1}]: {2} ({0})", s, DateTime.Now, "CUSTOM MESSAGE");

            try
            {
                using (StreamWriter file = File.AppendText(filename))
                {
                    file.Write(result);

                    ConsoleHelper.WriteLine(result);
                }
            }
            catch (Exception ex)
            {
                ConsoleHelper.WriteLine("CANT WRITE ERROR TO LOG: " + result + " -> " + ex.Message);
            }
        }

        public void Write(Exception x)
        {
            if (x.GetType() == typeof(System.Threading.ThreadAbortException))
            {
                return;
            }

            // Logs the innermost wrapped exception rather than the outer one, with its type name,
            // its message and its stack trace on separate lines.
            var exception = LogsController.findInnerException(x);

            var result = Environment.NewLine + String.Format("[{1}]: {2} ({0}) {3} Stack: {3} {4}", exception.GetType().Name, DateTime.Now, exception.Message, Environment.NewLine, exception.StackTrace);

            try
            {
                using (StreamWriter file = File.AppendText(filename))
                {
                    file.Write(result);

                    ConsoleHelper.WriteLine(result);
                }
            }
            catch (Exception ex)
            {
                ConsoleHelper.WriteLine("CANT WRITE ERROR TO LOG: " + result + " -> " + ex.Message);
            }
        }
    }
}
