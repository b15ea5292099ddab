/*
 * Lets the user pick a backup for a domain and restore it. ShowWindow loads the domain's backups
 * and shows the window only when there are some. The domain is kept in a field for the later
 * Recover call. Selecting an entry enables the recover button, which restores that entry and marks
 * the work finished. Any earlier close asks for confirmation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VcrApp.Code;
using VcrApp.Code.Configs;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.UC.Primitives;
using VcrLocalization.Localization;
using VcrUtilsLib.Helpers.Device;

namespace VcrApp.Windows.ServiceWindows
{
    /// <summary>
    /// Логика взаимодействия для RecoveryWindow.xaml
    /// </summary>
    public partial class RecoveryWindow : Window, ILocalizeable
    {
        private string _domain;
        /// <summary>
        /// Set only after Recover returns. While it is false, every close asks for confirmation.
        /// </summary>
        private bool finished;
        public RecoveryWindow()
        {
            InitializeComponent();
            ShowInTaskbar = false;
            Topmost = true;
            ResizeMode = ResizeMode.NoResize;
        }

        private void BackupsListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps the recover button enabled exactly while an entry is selected, matching its
            // disabled start in the markup.
            if (BackupsListView.SelectedItem == null)
            {
                RecoverSelectedButton.IsEnabled = false;
                return;
            }
            else
            {
                RecoverSelectedButton.IsEnabled = true;
            }
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void RecoveryWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!finished)
            {
                // Any answer other than Yes keeps the window open.
                var imsure = ServiceDialogsController.Confirm(LocalizationController.Translate(LocalizedContentConfig.Title_Warning), LocalizationController.Translate(LocalizedContentConfig.Message_AreYouSureExitRecoveryTool)) == System.Windows.Forms.DialogResult.Yes;
                if (!imsure)
                {
                    e.Cancel = true;
                }
            }
        }

        public bool ShowWindow(string domain)
        {
            try
            { 
                _domain = domain;
                var backups = BackupsController.GetBackupList(_domain);
                // An empty list returns false without showing the window. Any exception from
                // loading or showing is rethrown unchanged to the caller.
                if (backups.Length == 0)
                {
                    return false;
                }

                BackupsListView.ItemsSource = backups;

                LocalizeStrings();

                // The result is whatever the helper returns for the modal showing.
                return WindowsShowingHelper.ShowDialog(this);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void RecoverSelectedButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (BackupsListView.SelectedItem != null)
            {
                // A selected item that is not a BackupEntryContainer is ignored, and the window
                // stays open.
                var backupItem = BackupsListView.SelectedItem as BackupEntryContainer;
                if (backupItem != null)
                {
                    backupItem.Recover(_domain);
                    // Set before Close so the Closing handler skips the exit prompt. If Recover
                    // throws, neither this line nor Close runs.
                    finished = true;
                    this.Close();
                }
            }

        }

        public void LocalizeStrings()
        {
            RecoveryWindowLabel.Text = LocalizationController.Translate(LocalizedContentConfig.RecoveryWindowLabel);

            Title = LocalizationController.Translate(LocalizedContentConfig.RecoveryWindowTitle);
            RecoverSelectedButton.Content = LocalizationController.Translate( LocalizedContentConfig.RecoverSelectedButton);
            CancelButton.Content = LocalizationController.Translate(LocalizedContentConfig.CancelString);
        }
    }
}
