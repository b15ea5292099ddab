/*
 * Appends request and response bodies, each tagged and timestamped, to one dated .json file and
 * echoes them through ConsoleHelper. The file path points at the C:\ root until SetPath is called.
 */
using System;
using System.IO;
using VcrUtilsLib.Configs;
using VcrUtilsLib.Helpers;
using VcrUtilsLib.Helpers.IO;
using VcrUtilsLib.LogsController.Abstractions;

namespace VcrUtilsLib.LogsController
{
    public class RequestResponseLogger : IRequestResponseLogger
    {
        private string filename;

        public RequestResponseLogger()
        {
            SetPath("C:\\");
        }

        public void SaveRequest(string s)
        {
            // Produces "[time]: body (REQUEST)" on a new line.
            var result = Environment.NewLine + String.Format("[{0}]: {1} ({2})", DateTime.Now, s, "REQUEST");

            Write(result);
        }

        public void SaveResponse(string s)
        {
            var result = Environment.NewLine + String.Format("[{0}]: {1} ({2})", DateTime.Now, s, "RESPONSE");

            Write(result);
        }

        public void SetPath(string directory)
        {
            // The date is fixed when the path is set, so later writes stay in that day's file.
            filename = directory + "\\" + DateTimeHelper.ToDayOfMonthAndYearString(DateTime.Now) + ".json";
        }

        public void Write(string message)
        {
            try
            {
                using (StreamWriter file = File.AppendText(filename))
                {
                    file.Write(message);

                    ConsoleHelper.WriteLine(message);
                }
            }
            catch (Exception ex)
            {
                // Failures are echoed instead of thrown, so a failed write does not reach the
                // caller.
                ConsoleHelper.WriteLine("CANT WRITE REQUEST/RESPONSE TO LOG: " + message + " -> " + ex.Message);
            }
        }
    }
}
