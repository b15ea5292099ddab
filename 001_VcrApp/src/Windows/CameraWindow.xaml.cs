/*
 * A window that lets the user pick a video capture device, shows its feed in Player, and takes a
 * snapshot into an image collection supplied from outside. The constructor refreshes the device
 * list and builds the UI; on Loaded it either warns and closes when no device exists, or selects
 * the user's last saved device, falling back to the first one. Each selection change reinitialises
 * Player and saves the choice for the current user. The Shot button hands Player, Collection and
 * Container to CamHelper and then closes the window.
 */
namespace VcrApp.Windows
{
    #region Using

    using System;
    using System.Windows;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using System.Collections.ObjectModel;
    using System.Runtime;
    using VcrApp.Code;
    using VcrApp.Code.Containers;
    using VcrApp.Code.Controllers.ServiceControllers;
    using VcrApp.Code.Helpers;
    using VcrApp.Code.Controllers;
    using VcrApp.UC.Panels;
    using VcrLocalization.Localization;
    using VcrResources.Resources;
    using VcrUtilsLib.LogsController;
    using WpfCap;

    #endregion


    /// <summary>
    /// Interaction logic for CameraWindow.xaml
    /// </summary>
    public partial class CameraWindow : Window
    {
        #region Public and private fields and properties


        /// <summary>
        /// Not assigned in this class; it is passed to CamHelper exactly as the caller set it,
        /// together with Container.
        /// </summary>
        public ObservableCollection<ImagePreviewItem> Collection; 
        public ResponsiveImagesContainer Container { get; set; }


        #endregion

        #region Public methods and operators

        /// <summary>
        /// Create a new instance of the <see cref="CameraWindow"/> class.
        /// </summary>
        public CameraWindow()
        {
            try
            {
                // Refreshed before any other setup, so the checks of
                // DevicesManager.Instance.Devices in CameraWindow_OnLoaded see the current
                // devices.
                DevicesManager.RefreshDevices();
                this.InitializeComponent();
                this.SourceInitialized += WindowMaximizingHelper.Window_SourceInitialized;

                PrepareStrings();
                
                {
                    // Player is disposed whenever the window closes, whether through Shot, Cancel,
                    // or an earlier close.
                    this.Closing += (sender, args) => this.Player.Dispose();
                }

                GC.Collect();

            }
            catch (Exception ex)
            {
                // On any setup failure the translated message is shown with the exception text
                // appended, the error is logged, and the window closes.
                ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error),
                                                 LocalizationController.Translate(LocalizedContentConfig.Message_UnableToInitCamera) +
                                                 ex.Message);

                LogsController.Write(this.GetType(), ex);
                this.Close();
            }
        }

        #endregion


        #region Private functions

        /// <summary>
        /// Loafding strings using current language.
        /// </summary>
        private void PrepareStrings()
        {
            this.Title = LocalizationController.Translate(LocalizedContentConfig.CameraWindowTitle);
            this.CancelButton.Content = LocalizationController.Translate(LocalizedContentConfig.CancelString);
            // A colon is appended to the translated text, so "Device" is shown as "Device:".
            this.DeviceLabel.Content = LocalizationController.Translate(LocalizedContentConfig.DeviceString) + ":";
            this.ShotButton.Content = LocalizationController.Translate(LocalizedContentConfig.CameraShotButton);

        }

        #endregion

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void ShotButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window closes only if the capture succeeds; if it throws, the window stays
                // open and the error is only logged.
                CamHelper.GetImageFromCamera(Player, Collection, Container);
                this.Close();
            }
            catch (Exception ex)
            {
                LogsController.Write(this.GetType(), ex);
            }


        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void CameraWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The user id comes from the current session token, so the last used device is
            // remembered per user.
            long userId = ServiceController.UsersController.ApiProxy.SessionToken.user_id;
            string device = ServiceController.SystemModel.GetLastUserVideoDevice(userId);

            // With no devices there is nothing to preview, so the user is warned and the window is
            // closed.
            if (DevicesManager.Instance.Devices.Length == 0)
            { 
                ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Warning),
                    LocalizationController.Translate(LocalizedContentConfig.Message_UnableToInitCamera));

                this.Close();
            }

            // If the saved device is still in the list it is selected by name; otherwise the first
            // device is selected, and either change raises DeviceComboBox_OnSelectionChanged.
            if (DevicesManager.Instance.Devices.Contains(device))
            {
                this.DeviceComboBox.Text = device;
            }
            else
            {
                this.DeviceComboBox.SelectedIndex = 0;
            }
        }

        private void CameraWindow_OnClosing(object sender, CancelEventArgs e)
        {
        }


        private void DeviceComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Player is hidden while it is reinitialised for the chosen device, and shown again
            // once the choice is saved.
            this.Player.Visibility = Visibility.Collapsed;
            string device = (sender as ComboBox).SelectedItem.ToString();
            this.Player.InitBitmap(device);
            long userId = ServiceController.UsersController.ApiProxy.SessionToken.user_id;
            // The saved device is what GetLastUserVideoDevice returns the next time this window
            // loads for the same user.
            ServiceController.SystemModel.SaveLastUserVideoDevice(userId, device);
            this.Player.Visibility = Visibility.Visible;
        }
    }
}
