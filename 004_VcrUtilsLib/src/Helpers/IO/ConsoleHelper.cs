/*
 * Stamps each message with the current time and passes it to a replaceable static strategy, then
 * logs the unstamped text through LogsController.
 */
using System;
using VcrUtilsLib.Configs;

namespace VcrUtilsLib.Helpers.IO
{
    public class ConsoleHelper
    {
        #region Strategy

        public static IConsoleHelperStrategy Strategy { get; set; }
        #endregion

        static ConsoleHelper()
        {
            Strategy = new DefaultConsoleHelperStrategy();
        }

        public static void WriteLine(string message)
        {
            // The strategy gets the timestamped text, while the logger adds its own time through
            // its layout.
            var fullMessage = "[" + DateTime.Now.ToString(DateTimeConfig.DateTimeToLogFormat, DateTimeConfig.DateTimeCultureInfo) + "]: " + message;
            Strategy.SetMessage(fullMessage);

            VcrUtilsLib.LogsController.LogsController.Write(typeof(ConsoleHelper), message);
        }
    }
}
