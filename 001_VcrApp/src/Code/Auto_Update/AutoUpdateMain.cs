/*
 * Entry point for the update check: it returns at once when ModulesConfiguration turns updating
 * off, otherwise runs the shared AutoUpdater and reduces any failure to a translated console
 * message.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Application = System.Windows.Application;
using VcrApp.Code.Auto_Update.AutoUpdateHelper;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;
using VcrApp.Windows.ServiceWindows;
using VcrLocalization.Localization;
using VcrUtilsLib;
using DalneTor;

namespace VcrApp.Code.Auto_Update
{
    class AutoUpdateMain
    {
        /// <summary>
        /// Created once, when the class is first used, so later checks reuse the same Config and
        /// its local file scan.
        /// </summary>
        private static AutoUpdater autoUpdater = new AutoUpdater();

        public static void CheckForUpdate()
        {
            if (!ModulesConfiguration.UpdatingModuleIsOn)
                return;

            try
            {
                autoUpdater.Update();
            }
            catch (Exception)
            {
                VcrUtilsLib.Helpers.IO.ConsoleHelper.WriteLine(LocalizationController.Translate(LocalizedContentConfig.Message_UpdatesCenterError));
            }
        }
    }
}
