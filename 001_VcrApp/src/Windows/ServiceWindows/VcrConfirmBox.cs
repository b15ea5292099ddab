/*
 * A modal yes/no box that reports its answer through the static Result field instead of a return
 * value. ShowWindow sets the message and title and shows the window. Errors from showing it are
 * logged, not thrown. The buttons set Result before closing, and any other close yields Cancel.
 */
using System.Windows;
using System.Windows.Controls;
using VcrApp.Code.Configs;
using VcrUtilsLib.Helpers.Device;
using VcrUtilsLib.LogsController;
using VcrLocalization.Localization;

namespace VcrApp.Windows.ServiceWindows
{
    /// <summary>
    /// Логика взаимодействия для VcrConfirmBox.xaml
    /// </summary>
    public partial class VCRConfirmBox : Window
    {
        /// <summary>
        /// Tells a close from the buttons apart from a close through the window frame.
        /// </summary>
        private bool closing;
        /// <summary>
        /// Static, so all instances share it and it holds the answer of the box that closed last.
        /// Callers read it after ShowWindow returns.
        /// </summary>
        public static System.Windows.Forms.DialogResult Result = System.Windows.Forms.DialogResult.Cancel; 

        public VCRConfirmBox()
        {
            InitializeComponent();
            PrepareStrings();
        }

        public void ShowWindow(string title,string askFor)
        {
            ContenTextBox.Text = askFor;
            PrepareStrings();

            Title = title;
            try
            {
                WindowsShowingHelper.ShowDialog(this);
            }
            catch (System.Exception ex)
            {
                LogsController.Write(GetType(), ex);
            }
        }
        private void PrepareStrings()
        {
            YesButtonTextBlock.Text = LocalizationController.Translate(LocalizedContentConfig.YesString);
            NoButtonTextBlock.Text = LocalizationController.Translate(LocalizedContentConfig.NoString);
        }
        private void YesButtonClick(object sender, RoutedEventArgs e)
        {
            Result = System.Windows.Forms.DialogResult.Yes;
            closing = true;
            Close();
        }

        private void NoButtonClick(object sender, RoutedEventArgs e)
        {
            Result = System.Windows.Forms.DialogResult.No;
            closing = true;
            Close();
        }

        private void VCRConfirmBox_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing by the frame sets Cancel, which replaces any answer left by an earlier box.
            if (!closing)
            {
                Result = System.Windows.Forms.DialogResult.Cancel;
            }
        }
    }
}
