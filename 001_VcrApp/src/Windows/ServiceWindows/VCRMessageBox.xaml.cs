/*
 * Localized modal message dialog. While hidden it shows a title and message through
 * WindowsShowingHelper. While already visible it appends each further message to its text box
 * instead of opening again. If showing fails, the message falls back to the standard MessageBox.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using VcrLocalization.Localization;
using VcrUtilsLib.Helpers.Device;
using VcrUtilsLib.Helpers.Optimization;

namespace VcrApp.Windows.ServiceWindows
{
    public partial class VCRMessageBox : Window
    {
        public VCRMessageBox()
        {
            InitializeComponent();
            PrepareStrings();
        }

        #region Fields and Properties

        public bool CanClose { get; set; }

        #endregion

        #region Private Methods

        private void PrepareStrings()
        {
            OkButton.Content = LocalizationController.Translate(LocalizedContentConfig.OkString);
        }

        private void Cancel(object sender, RoutedEventArgs e)
        {
            Dispatcher.Invoke(new Action(Close));
        }

        #endregion

        #region Public Methods

        public void ShowWindow(string title, string message)
        {
            try
            {
                // Only a hidden window takes the new title and opens as a dialog; a visible one
                // keeps its title, and text "A" plus message "B" becomes "A", a newline, then "B".
                if (Visibility != Visibility.Visible)
                {
                    Title = title;
                    ContenTextBox.Text = message;
                    WindowsShowingHelper.ShowDialog(this);
                }
                else
                  ContenTextBox.Dispatcher.Invoke((Action)(() =>ContenTextBox.AppendText(Environment.NewLine + message)));
            }
            catch (Exception)
            {
                // Any exception while showing or appending ends here, and the title is dropped.
                MessageBox.Show(message);
            }
        }

        #endregion

        #region Events

        private void VCRMessageBox_OnClosing(object sender, CancelEventArgs e)
        {
        }

        #endregion
    }
}
