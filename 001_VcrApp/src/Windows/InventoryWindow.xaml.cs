/*
 * Hosts the inventory screen. It localizes its labels with the signed-in session's domain and user
 * name, shows the online or offline state, and receives the vehicle list for its grid. Methods
 * that touch controls on a caller's behalf go through Dispatcher.Invoke, so they can be called
 * from worker threads and return only after the UI thread has run them. Closing asks for
 * confirmation. Once the window is closed, it shuts down the online adapter, reports, pending
 * commands and services. Double-clicking the upload progress bar swaps the inline panel for a
 * modal progress window.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Models;
using VcrApp.Entities;
using VcrLocalization.Localization;
using VcrResources.Resources;
using System.Windows.Forms;
using VcrApp.Code.Commands;
using VcrUtilsLib.Helpers.Device;
using PRIDALOR.PRIDALOR.Session;

namespace VcrApp.Windows {
    /// <summary>
    /// Interaction logic for InventoryWindow.xaml
    /// </summary>
    public partial class InventoryWindow
    {
        public InventoryWindow()
        {
            InitializeComponent();
            // Both handlers run once the native window handle exists, in the order they are
            // subscribed here.
            SourceInitialized += WindowMaximizingHelper.Window_SourceInitialized;
            SourceInitialized += App.Window_SourceInitialized;
            PrepareStrings();
            ReportsUploadingPanel.Visibility = Visibility.Collapsed;
        }

        public void RestoreConnection()
        {
            ServiceController.OnlineStatusController.RestoreConnection();
        }

        public void CheckOnline()
        {
            Action action = () =>
            {
                // Read inside the UI-thread action, so the label shows the mode as it is when the
                // action runs, after the accept button has been refreshed.
                var online = !ServiceController.OnlineStatusController.OfflineMode;
                ContentController.InventoryController.RefreshAcceptButtonEnablement();
                                               StatusBlock.Content = online
                                                   ? LocalizationController.Translate(LocalizedContentConfig
                                                       .InventoryOnlineStatus)
                                                   : LocalizationController.Translate(LocalizedContentConfig
                                                       .InventoryOfflineStatus);
                                               ContentController.InventoryController.RefreshStatuses();

            };
            // Invoke blocks the caller until the action has finished on the UI thread.
            Dispatcher.Invoke(action);
        }

        #region Localization

        public void PrepareStrings()
        {
            Title = LocalizationController.Translate(LocalizedContentConfig.InventoryWindowTitle);
            StatusTextBlock.Content = LocalizationController.Translate(LocalizedContentConfig.InventoryStatusPanelStatusLabel);
            // Adding the char ' ' to the string puts a space between the translated label and the
            // session value.
            DomainBlock.Content = LocalizationController.Translate(LocalizedContentConfig.InventoryStatusPanelDomainLabel) +' ' + ServiceController.UsersController.ApiProxy.SessionToken.Domain;
            UserNameBlock.Content = LocalizationController.Translate(LocalizedContentConfig.InventoryStatusPanelUserLabel) + ' ' + ServiceController.UsersController.ApiProxy.SessionToken.Name;
            DataGridView.PrepareStrings();
            InventoryButtonsPanel.LocalizeStrings();

            var online = !ServiceController.OnlineStatusController.OfflineMode;
            StatusBlock.Content = online
                ? LocalizationController.Translate(LocalizedContentConfig.InventoryOnlineStatus)
                : LocalizationController.Translate(LocalizedContentConfig.InventoryOfflineStatus);
            ImagesDownloadingProgressTextBlock.Content = LocalizationController.Translate(LocalizedContentConfig.InventoryImagesDownloadingLabel);
            ReportsUploadingProgressTextBlock.Content = LocalizationController.Translate(LocalizedContentConfig.ReportsUploading);
            StatusesConstantsConfig.PrepareStatuses();
        }

        #endregion

        public void BindVehiclesView(ObservableCollection<VehicleProxy> list)
        {
            // Assigns the caller's collection instance itself as the grid's DataContext, on the UI
            // thread.
            Dispatcher.Invoke(new Action(() =>
            {
                DataGridView.InventoryDataGrid.DataContext = list;
            }));
        }

        /// <summary>
        /// Runs only after Window_Closing has let the close go ahead. The teardown stops the online
        /// adapter first and closes all services last, after executing the pending commands owned
        /// by the main model.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            OnlineModelAdapter.Cancel();
            ContentController.ReportsController.Close();
            CommandsExecutor.Instance.ExecuteByOwner(ContentController.MainModel);
            ServiceController.CloseAll();
        }

        public void SetUserInfo()
        {
            // The session values are read on the calling thread and captured, so only the label
            // updates run on the UI thread.
            ApiSession session = ServiceController.UsersController.ApiProxy.SessionToken;
            var user = session.Name;
            var domain = session.Domain;
            Dispatcher.Invoke(new Action(() =>
            {
                UserNameBlock.Content = LocalizationController.Translate(LocalizedContentConfig.InventoryUserLabel) + user;
                DomainBlock.Content = LocalizationController.Translate(LocalizedContentConfig.InventoryDomainLabel) + domain;
            }));
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            DialogResult result = ServiceDialogsController.Confirm(LocalizationController.Translate(LocalizedContentConfig.Title_Exit), LocalizationController.Translate(LocalizedContentConfig.Message_AreYouSureExit));
            // Any answer other than Yes keeps the window open.
            if (result != System.Windows.Forms.DialogResult.Yes)
            {
                e.Cancel = true;
            }
        }

        private void ReportsUploadingProgressBar_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The inline panel is collapsed before the detailed window opens.
            ReportsUploadingPanel.Visibility = Visibility.Collapsed;
            var win = new ReportsUpdatingProcessWindow();
            // Seeds both bars with the adapter's last known total and per-report progress, so the
            // new window does not start blank before SetEvents routes later updates to it.
            win.ProgressBarExt.SetProgress(OnlineModelAdapter.last_progress_total, OnlineModelAdapter.last_message_total);
            win.ReportProgressBarExt.SetProgress(OnlineModelAdapter.last_progress_report, OnlineModelAdapter.last_message_report);
            OnlineModelAdapter.SetEvents(win);
            WindowsShowingHelper.ShowDialog(win);
        }
    }
}
