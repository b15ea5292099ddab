/*
 * Code-behind for the login window. The constructor hooks select-all and Enter-key handlers onto
 * the domain, login and password fields, hides the progress bar and puts the assembly version in
 * the title. Clicking OK, or pressing Enter once all three fields are filled, disables the inputs,
 * shows progress at zero and passes the login to MainWindowController along with the offline
 * checkbox state. Cancel and language changes run on worker tasks, so setEnablement and
 * SetProgress send their UI updates through Dispatcher.Invoke. Main_Closing cancels each close
 * request it receives and passes it to ToolState.Close.
 */
#region Using Directives

using System;
using System.ComponentModel;

using System.Threading;
using System.Threading.Tasks;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using VcrApp.Code.Controllers;
using VcrApp.Code.Helpers.OptimisationHelpers;
using VcrApp.UC.CustomUiElements;

using VcrLocalization.Localization;

using VcrUtilsLib.LogsController;
using VcrUtilsLib.Helpers.IO;

#endregion

namespace VcrApp
{
    public partial class MainWindow
    {
        #region Constructor

        /// <summary>
        /// If any setup step throws, the error is shown and the application shuts down rather than
        /// leaving a partly wired window open.
        /// </summary>
        public MainWindow()
        {
            try
            {
                InitializeComponent();

                this.SourceInitialized += App.Window_SourceInitialized;
                this.button_cancel.Click += this.button_cancel_Click;
                this.button_ok.Click += this.button_ok_Click;
                // Both mouse capture and keyboard focus select the whole content, so clicking or
                // tabbing into a field and typing replaces its text.
                domain_textBox.GotMouseCapture += this.FocusingSelectionTextbox;
                login_textBox.GotMouseCapture += this.FocusingSelectionTextbox;
                password_textBox.GotMouseCapture += this.FocusingSelectionPasswordbox;
                domain_textBox.GotKeyboardFocus += this.FocusingSelectionTextbox;
                login_textBox.GotKeyboardFocus += this.FocusingSelectionTextbox;
                password_textBox.GotKeyboardFocus += this.FocusingSelectionPasswordbox;
                domain_textBox.KeyDown += this.textBox_OnKeyDown;
                login_textBox.KeyDown += this.textBox_OnKeyDown;
                password_textBox.KeyDown += this.textBox_OnKeyDown;

                // Stays hidden until login() shows it; the cancel button hides it again.
                this.ucProgressBarExt.Visibility = Visibility.Hidden;

                Title = "Elroren VCR " + Application.ResourceAssembly.GetName().Version;
            }
            catch (Exception ex)
            {
                ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error), ex.Message);
                Application.Current.Shutdown();
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Public flag that the cancel path sets back to true once cancellation has finished.
        /// </summary>
        public bool CanClosing = true;
        #region Public Functions

        /// <summary>
        /// Writes to controls directly, so it must run on the UI thread.
        /// </summary>
        public void PrepareStrings()
        {
            #region Gen

            this.OfflineModeLabel.Content = LocalizationController.Translate(LocalizedContentConfig.MainWindowOfflineLabel);
            this.button_cancel_textblock.Text = LocalizationController.Translate(LocalizedContentConfig.CancelString);
            this.button_ok_textblock.Text = LocalizationController.Translate(LocalizedContentConfig.MainWindowLoginButton);
            this.localizationLabel.Content = LocalizationController.Translate(LocalizedContentConfig.MainWindowLocalizationLabel);
            this.SaveMyPasswordLabel.Content = LocalizationController.Translate(LocalizedContentConfig.MainWindowSaveMyPasswordLabel);

            #endregion
        }

        #endregion

        #region System Events

        /// <summary>
        /// Activation errors are only logged, so a failure here never stops the window from
        /// loading.
        /// </summary>
        private void showing()
        {
            try
            {
                this.Activate();
            }
            catch (Exception ex)
            {
                LogsController.Write(typeof(MainWindow), ex);
                return;
            }
        }
        private void button_ok_Click(object sender, RoutedEventArgs e)
        {
            login();
        }

        /// <summary>
        /// The inputs are disabled first so that a second click or Enter press cannot start another
        /// login while the controller works. ToolState.Login is called before ClickLogin, and the
        /// progress bar is reset to zero before it becomes visible.
        /// </summary>
        private void login()
        {
            this.setEnablement(false);
            MainWindowController.ToolState.Login();
            this.ucProgressBarExt.SetProgress(0, "");
            this.ucProgressBarExt.Visibility = Visibility.Visible;
            MainWindowController.ClickLogin(checkbox_offline.IsChecked.Value);
        }

        /// <summary>
        /// Dispatcher.Invoke lets worker tasks such as the cancel task call this method, and the
        /// caller blocks until the UI thread has applied the change. A ThreadAbortException is
        /// ignored without logging; any other exception is logged and also written to the console.
        /// </summary>
        public void setEnablement(bool value)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    checkbox_offline.IsEnabled = value;
                    domain_textBox.IsEnabled = value;
                    login_textBox.IsEnabled = value;
                    password_textBox.IsEnabled = value;
                    button_ok.IsEnabled = value;
                    LocalizationsComboBox.IsEnabled = value;
                    SaveMyPasswordCheckBox.IsEnabled = value;
                    OfflineModeLabel.IsEnabled = value;
                    SaveMyPasswordLabel.IsEnabled = value;
                    localizationLabel.IsEnabled = value;
                }
                catch (ThreadAbortException)
                {

                }
                catch (Exception ex)
                {
                    LogsController.Write(typeof(MainWindow), ex);

                    ConsoleHelper.WriteLine(ex.Message);
                }
            }));
        }

        /// <summary>
        /// The progress bar is hidden at once on the UI thread. Cancel then runs on a background
        /// task so the window stays responsive. The inputs are re-enabled only after Cancel
        /// returns, so if it throws they stay disabled and a warning is shown instead.
        /// </summary>
        private void button_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.ucProgressBarExt.Visibility = Visibility.Hidden;
            Task.Factory.StartNew(() =>
                {
                    try
                    {
                        MainWindowController.ToolState.Cancel();
                        this.setEnablement(true);
                        CanClosing = true;
                    }
                    catch (Exception ex)
                    {
                        ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Warning),
                                                         LocalizationController.Translate(LocalizedContentConfig.Message_CancellationError + Environment.NewLine + ex.Message));
                        LogsController.Write(typeof(MainWindow), ex);
                    }
                });
        }

        /// <summary>
        /// Marshals to the UI thread, passing this window, the value and the message to the shared
        /// progress action.
        /// </summary>
        public void SetProgress(double value, string message)
        {
            this.Dispatcher.Invoke(ActionsHelper.SetProgressAction, this, value, message);
        }

        private void Main_Closing(object sender, CancelEventArgs e)
        {
            // Setting Cancel keeps the window open, so whether it actually closes is left to
            // ToolState.Close.
            e.Cancel = true;

            MainWindowController.ToolState.Close();
        }

        private void Main_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Main_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {

                showing();
            }
            catch (Exception ex)
            {
                LogsController.Write(typeof(MainWindow), ex);
            }
        }

        private void FocusingSelectionTextbox(object sender, RoutedEventArgs e)
        {
            var tb = (TextBox)sender;
            tb.SelectAll();
        }

        private void FocusingSelectionPasswordbox(object sender, RoutedEventArgs e)
        {
            var tb = (PasswordBox)sender;
            tb.SelectAll();
        }

        /// <summary>
        /// Only Enter is handled. For example, with domain and login filled but an empty password,
        /// focus moves to the next control instead of logging in. Marking the event handled keeps
        /// the key from reaching other handlers.
        /// </summary>
        private void textBox_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (domain_textBox.Text.Length > 0 &&
                    login_textBox.Text.Length > 0 &&
                    password_textBox.Password.Length > 0)
                {
                    this.login();
                }
                else
                {
                    UiController.FocusNextFrom(e.OriginalSource as Control);
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Both calls go through the dispatcher, so this can be called from any thread to return
        /// the form to its editable, zero-progress state.
        /// </summary>
        public void Restart()
        {
            this.SetProgress(0, "");
            this.setEnablement(true);
        }

        #endregion

        private void LocalizationsComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The selection is read here on the UI thread before the task starts. The
                // surrounding try covers only this read and the task start, not SetLocalization
                // itself.
                var localization = (sender as ComboBox).SelectedItem.ToString();
                Task.Factory.StartNew(() =>
                    {
                        MainWindowController.SetLocalization(this, localization);
                    });
            }
            catch(Exception ex)
            {
                LogsController.Write(typeof(MainWindow), ex);
                ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error), ex.Message);
            }
        }





        #endregion

        private void button_ok_Click_1(object sender, RoutedEventArgs e)
        {
        }

    }
}
