/*
 * Lists the report titles that have updates and lets the user put the update off or start it.
 * ShowDialog binds the titles and shows the window modally. The update button starts the conflicts
 * controller's Update on a background task, closes this window and shows a progress window
 * modally. The task's finally block closes that progress window through the dispatcher whether
 * Update succeeded or failed, and that ends the modal wait. The inventory window's accept button
 * is disabled for the run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;
using VcrApp.Code.Models;
using VcrLocalization.Localization;
using VcrUtilsLib.Helpers.Device;
using VcrUtilsLib.LogsController;
using VcrApp.UC;

namespace VcrApp.Windows
{
    /// <summary>
    /// Логика взаимодействия для ReportsUpdatingWindow.xaml
    /// </summary>
    public partial class ReportsUpdatingWindow
    {
        public ReportsUpdatingWindow()
        {
            InitializeComponent();

            PrepareStrings();
        }

        public void ShowDialog(string[] titles)
        {
            InnerGrid.Visibility = Visibility.Visible;
            // Re-enables both buttons, shows the grid and re-translates the texts on every
            // showing, so a reused instance starts in a usable state.
            PrepareStrings();

            LaterButton.IsEnabled = true;
            UpdateButton.IsEnabled = true;
            listView1.ItemsSource = titles;

            WindowsShowingHelper.ShowDialog(this);
        }

        private void LaterButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void PrepareStrings()
        {
            Title = LocalizationController.Translate(LocalizedContentConfig.ReportUpdatingCenterTitle);
            LaterButtonTextBlock.Text = LocalizationController.Translate(LocalizedContentConfig.ReportUpdatingCenterLaterButton);
            UpdateButtonTextBlock.Text = LocalizationController.Translate(LocalizedContentConfig.ReportUpdatingCenterUpdateButton);
        }

        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            var updatingProcesWindow = new ReportsUpdatingProcessWindow();

            // The progress window is wired before the task starts, so it is in place from the
            // first step of Update.
            OnlineModelAdapter.SetEvents(updatingProcesWindow);
            WindowsController.InventoryWindow.InventoryButtonsPanel.AcceptButton.IsEnabled = false;

            // Update runs off the UI thread. Its exceptions are caught inside the task, where they
            // are logged, shown and written to the inventory log, so they never reach this
            // handler.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    ContentController.ConflictsResolvingController.Update();
                }
                catch (Exception ex)
                {
                    LogsController.Write(this.GetType(), ex);
                    ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error), ex.Message);
					ContentController.InventoryController.ToLog(ex.Message);
                }
                finally
                {
                    // Runs on both success and failure, so the modal ShowDialog below always
                    // returns.
                    this.Dispatcher.Invoke(new Action(updatingProcesWindow.Close));
                }
            });

            // Закрываем текущее окно перед открытием окна сообщения о выполнении обновления
            this.Dispatcher.Invoke(new Action(this.Close));

            // Blocks here until the task's finally block closes the progress window.
            WindowsShowingHelper.ShowDialog(updatingProcesWindow);
        }
    }
}
