/*
 * Asks whether to install a program update and drives an Updater that is given this window. The
 * update button disables both buttons, shows the progress bar and starts the Updater. ToLog and
 * SetProgress marshal text and progress onto the UI thread, so they can be called from the
 * Updater's work. A close before the Updater reports finished asks for confirmation, and every
 * close that goes ahead cancels the Updater.
 */
using System;
using System.Windows;
using VcrApp.Code.Auto_Update;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;
using VcrApp.Code.Models;
using VcrLocalization.Localization;
using VcrUtilsLib.LogsController;

namespace VcrApp.Windows.ServiceWindows
{
    /// <summary>
    /// Логика взаимодействия для DownloadConfirmationWindow.xaml
    /// </summary>
    public partial class DownloadConfirmationWindow : Window
    {
        private delegate void ExitCallBack(bool success);

        public Updater Updater { get; set; }

        public DownloadConfirmationWindow()
        {
            InitializeComponent();

			PrepareStrings();

            // Created in the constructor so the Loaded and Closing handlers can always read
            // Version and isFinished.
            Updater = new Updater(this);
        }

        private void PrepareStrings()
        {
            Title = LocalizationController.Translate(LocalizedContentConfig.UpdatesCenterTitle);

            UpdateButton.Content = LocalizationController.Translate(LocalizedContentConfig.UpdatesCenterUpdateButton);
            CancelButton.Content = LocalizationController.Translate(LocalizedContentConfig.CancelString);
		}

        private void DownloadConfirmationWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The prompt appears only while the Updater is unfinished, and a No keeps the window
            // open. Every close that goes ahead calls Cancel, even after a finished update.
            if (!Updater.isFinished && ServiceDialogsController.Confirm(LocalizationController.Translate(LocalizedContentConfig.Title_CancelUpdate)
                    , LocalizationController.Translate(LocalizedContentConfig.Message_CancelUpdate)) == System.Windows.Forms.DialogResult.No)
            {
                e.Cancel = true;
                return;
            }
            Updater.Cancel();
        }

        private void DownloadConfirmationWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            MessageTextBox.Text = LocalizationController.Translate(LocalizedContentConfig.Message_ProgramCanBeUpdated)
                + ' ' + Updater.Version;
        }

        public void ToLog(string message)
        {
            // Dispatcher.Invoke blocks the caller until the text is appended, so messages from one
            // thread keep their order.
            MessageTextBox.Dispatcher.Invoke(new Action(() =>
            {
                MessageTextBox.Text += Environment.NewLine + message;
            }));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Both buttons stay disabled for the rest of the run. Closing is then possible only
            // through the window frame, which goes through the confirmation in the Closing
            // handler.
            UpdateButton.IsEnabled = false;
            CancelButton.IsEnabled = false;

            ProgressBarExt.Visibility = Visibility.Visible;

            Updater.Start();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }

		public void SetProgress(double percentage,  string message)
		{
            // Uses the same blocking marshal as ToLog, so the caller waits until the bar shows the
            // new percentage and message.
            ProgressBarExt.Dispatcher.Invoke(new Action(() =>
            {
                ProgressBarExt.SetProgress(percentage, message);
            }));
			
		}
    }
}
