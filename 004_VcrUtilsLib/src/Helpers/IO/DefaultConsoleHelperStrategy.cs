/*
 * Writes each message as one line to the process's standard console output.
 */
using System;

namespace VcrUtilsLib.Helpers.IO
{
    public class DefaultConsoleHelperStrategy : IConsoleHelperStrategy
    {
        #region Public

        public void SetMessage(string message)
        {
            Console.WriteLine(message);
        }
        #endregion
    }
}
