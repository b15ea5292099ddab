/*
 * Downloads the installer and the data-migration file into the temporary folder, then launches the
 * installer, reporting progress and log lines through the DownloadConfirmationWindow it is given.
 * Callers set InstallerUrl and MigrationConfigUrl and then call Start, which runs ProcDownload on
 * a background task. Each file is fetched with WebClient.DownloadFileAsync while the worker blocks
 * on evtPerDonwload; either the completion handler or Cancel releases it. clientWorkAreCancelled
 * is the shared flag that stops later steps. When both downloads succeed, RestartIfNeed starts the
 * installer and ends the process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using DalneTor;
using VcrApp.Code.Auto_Update.AutoUpdateHelper;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;
using VcrApp.Serializers;
using VcrApp.Windows.ServiceWindows;
using Application = System.Windows.Forms.Application;
using VcrLocalization.Localization;
using VcrUtilsLib;
using LogsController = VcrUtilsLib.LogsController;

namespace VcrApp.Code.Auto_Update
{
    public class Updater
    {
        public string InstallerUrl = string.Empty;
        /// <summary>
        /// Prefix for the progress label; ProcDownload switches it to the installer text before the
        /// first download.
        /// </summary>
        private string downloadingStatus = LocalizationController.Translate(LocalizedContentConfig.Message_LoadingStatus);
        private string _tempFolder = string.Empty;
        

        public bool isFinished;
        private ManualResetEvent evtDownload;
        private ManualResetEvent evtPerDonwload;
        private WebClient clientDownload = null;
        /// <summary>
        /// Set by Cancel, by a failed or cancelled download and by an exception in downloadOneFile;
        /// once true, ProcDownload skips the remaining download and the install step.
        /// </summary>
        private bool clientWorkAreCancelled;
        public List<string> Conflicts { get; set; }
        public DownloadConfirmationWindow DownloadConfirmationWindow { get; set; }
        public bool Result { get; set; }
        public string MigrationConfigUrl { get; set; }
        public string Version { get; set; }
        private long totalSize;
        private long nDownloadedTotal;

        public Updater(DownloadConfirmationWindow downloadConfirmationWindow)
        {
            DownloadConfirmationWindow = downloadConfirmationWindow;
            Conflicts = new List<string>();
            _tempFolder = ConstFile.TEMPFOLDERNAME;
        }

        public void Start()
        {
            // Created already signalled; ProcDownload and Cancel set it again when they finish.
            evtDownload = new ManualResetEvent(true);
            clientWorkAreCancelled = false;
            // Exceptions escaping ProcDownload, including the one RestartIfNeed rethrows, land in
            // this catch and are logged and shown in an error dialog.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    ProcDownload();
                }
                catch (Exception exc)
                {
                    LogsController.LogsController.Write(GetType(), exc);
                    ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error), exc.Message);
                }
            });
        }

        private void ProcDownload()
        {
            // Created unsignalled so downloadOneFile can block on it until prepareWebClient's
            // handler or Cancel sets it.
            evtPerDonwload = new ManualResetEvent(false);
                
            DownloadConfirmationWindow.ToLog(LocalizationController.Translate(LocalizedContentConfig.Message_CheckTemporaryFolder));
            CreateTempFolder();

            prepareWebClient();

            DownloadConfirmationWindow.ToLog(LocalizationController.Translate(LocalizedContentConfig.Message_FilesDownloading));
            downloadingStatus = LocalizationController.Translate(LocalizedContentConfig.Message_InstallerDownloading);
            // The installer is fetched first; the migration file is fetched only if the installer
            // download did not fail or get cancelled.
            downloadOneFile(InstallerUrl, ConstFile.INSTALLERPATH);

            if (!clientWorkAreCancelled)
            {
                downloadOneFile(MigrationConfigUrl, ConstFile.DATAMIGRATIONFILEPATH);
            }

            // Runs after the downloads whatever the flag says; if the update list cannot be
            // fetched, the application is restarted.
            DealWithDownloadErrors();

            if (!clientWorkAreCancelled)
            {
                RestartIfNeed();
            }

            evtDownload.Set();
        }

        private void CreateTempFolder()
        {
            if (!Directory.Exists(_tempFolder))
            {
                Directory.CreateDirectory(_tempFolder);
            }
        }

        private void prepareWebClient()
        {
            clientDownload = new WebClient();
            // Runs when each download ends. An error or cancellation sets the shared flag, then
            // the server check runs, and only after that is the waiting worker released, so
            // downloadOneFile stays blocked until the check returns.
            clientDownload.DownloadFileCompleted += (sender, e) =>
                {
                    try
                    {
                        if (e.Error != null || e.Cancelled)
                        {
                            clientWorkAreCancelled = true;
                            if (e.Error != null)
                            {
                                LogsController.LogsController.Write(GetType(), e.Error);
                            }
                        }
                        DealWithDownloadErrors();
                        evtPerDonwload.Set();
                        
                    }
                    catch (Exception exc)
                    {
                        LogsController.LogsController.Write(GetType(), exc);
                    }
                };
            clientDownload.DownloadProgressChanged += progressChange;
        }
        
        private void progressChange(object sender, DownloadProgressChangedEventArgs e)
        {
            long nReceived = e.BytesReceived;
            long nTotal = e.TotalBytesToReceive;

            try
            {
                // Percentage of the current file, e.g. 512 of 2048 bytes gives 25, shown as the
                // status text followed by " [25%]" after rounding to two decimals.
                double fPerProgress = nReceived / (double)nTotal * 100;
                DownloadConfirmationWindow.SetProgress(fPerProgress, downloadingStatus + ' ' + '[' + Math.Round(fPerProgress, 2) + '%' + ']');
            }
            catch (Exception exc)
            {
                LogsController.LogsController.Write(GetType(), exc);
                throw;
            }
        }
        
        private void downloadOneFile(string fileUrl, string name)
        {
            try
            {
                var uri = new Uri(fileUrl);

                // Reset before starting so a signal left by the previous file cannot make WaitOne
                // return early; WaitOne then blocks this background thread until the handler or
                // Cancel sets the event.
                evtPerDonwload.Reset();
                clientDownload.DownloadFileAsync(uri, name);
                evtPerDonwload.WaitOne();

            }
            catch (Exception exc)
            {
                // A bad URL or a failed start marks the run as cancelled, so ProcDownload skips
                // the later download and the install step; an error is then shown and
                // ShowErrorAndRestartApplication runs.
                clientWorkAreCancelled = true;
                LogsController.LogsController.Write(GetType(), exc);
                ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error), LocalizationController.Translate(LocalizedContentConfig.Message_UpdatesCenterError) + exc.Message);
                ShowErrorAndRestartApplication();
            }
        }

        private void DealWithDownloadErrors()
        {
            try
            {
                // A fresh Config, which rescans local files, is built just to read ServerUrl; the
                // downloaded list text is discarded, since only whether the request succeeds
                // matters.
                Config config = new Config();
                WebClient webClient = new WebClient();
                webClient.DownloadString(config.ServerUrl);
            }
            catch (Exception exc)
            {
                LogsController.LogsController.Write(GetType(), exc);
                ShowErrorAndRestartApplication();
            }

        }

        private void RestartIfNeed()
        {
            try
            {
                // The installer must be present in the temp folder; otherwise the thrown message
                // is handled by the catch below like any launch failure.
                if (!File.Exists(ConstFile.INSTALLERPATH))
                {
                    throw new Exception(LocalizationController.Translate(LocalizedContentConfig.Exception_SomeFilesAreMissed));
                }

                DownloadConfirmationWindow.ToLog(LocalizationController.Translate(LocalizedContentConfig.Message_Install));
                // The installer starts as a separate process and this process then exits with code
                // 0, so nothing after this runs on success.
                System.Diagnostics.Process.Start(ConstFile.INSTALLERPATH);
                System.Environment.Exit(0);
            }
            catch (Exception exc)
            {
                LogsController.LogsController.Write(GetType(), exc);
                // On failure the migration backup JSON named by DataMigrationTool is removed
                // before the failure is rethrown to Start's task handler.
                if (File.Exists(DataMigrationTool.SystemDbBackupJsonDestination))
                {
                    File.Delete(DataMigrationTool.SystemDbBackupJsonDestination);
                }

                throw new Exception(LocalizationController.Translate(LocalizedContentConfig.Exception_InstallationProcessFailed) + " (" + exc.Message + ")");
            }
        }

        public void Cancel()
        {
            // The flag is set before the events are released, so a worker that wakes up sees the
            // cancellation and skips the install step.
            clientWorkAreCancelled = true;
            if (clientDownload != null)
            {
                clientDownload.CancelAsync();
            }

            // Both events are set so a worker blocked in downloadOneFile or waiting on the overall
            // download is released at once.
            if (evtDownload != null)
            {
                evtDownload.Set();
            }

            if (evtPerDonwload != null)
            {
                evtPerDonwload.Set();
            }

            Result = false;
        }

        private void ShowErrorAndRestartApplication()
        {
            ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error), LocalizationController.Translate(LocalizedContentConfig.Message_UpdateFailed));
            // Application here is the Windows Forms class, which closes and relaunches the
            // program.
            Application.Restart();
        }
    }
}
