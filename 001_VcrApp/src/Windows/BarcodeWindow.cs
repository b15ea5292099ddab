/*
 * Lets the user read a VIN either from a live camera or from a still picture, which is either a
 * file from disk or an image from the report editor's gallery. Camera decoding runs asynchronously
 * through the shared BarcodeHelper instance: the result handler is subscribed for each decode and
 * removed on result, abort or close, and _inProcess tracks whether a decode is running. The last
 * successful text is kept in Result and passed to Decoded subscribers when OK is pressed. The
 * chosen camera is saved per user and preselected the next time the window opens.
 */
using System;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Helpers;

namespace VcrApp.Windows
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    using Microsoft.Win32;

    using VcrLocalization.Localization;
    using VcrApp.UC.Primitives;
    using WpfCap;
    using VcrApp.Code.Containers;

    using VcrResources.Resources;

    /// <summary>
    /// Логика взаимодействия для BarcodeWindow.xaml
    /// </summary>
    public partial class BarcodeWindow : Window, ILocalizeable
    {
        /// <summary>
        /// Starts empty and is replaced only by a successful camera or picture decode.
        /// </summary>
        public string Result { get; set; }

        public EventHandler<VinDecoderResultEventArgs> Decoded;

        /// <summary>
        /// True while a camera decode is running; Button_Click toggles it, and a delivered result
        /// clears it.
        /// </summary>
        private bool _inProcess { get; set; }

        public BarcodeWindow()
        {
            // Any failure while setting up the camera or the window shows an error with the
            // exception text, logs it and closes the window.
            try
            {
                SourceInitialized += WindowMaximizingHelper.Window_SourceInitialized;

                Result = string.Empty;

                DevicesManager.RefreshDevices();

                InitializeComponent();

                this.Owner = WindowsController.ReportEditor; 

                this.Loaded += this.BarcodeWindow_Loaded;

                LocalizeStrings();

                // On close, the result handler is detached and any running camera decode is
                // aborted before the player is disposed, so no result arrives after the window is
                // gone.
                this.Closing += ( sender, args ) =>
                {
                    BarcodeHelper.Instance.BarcodeResultEvent -= BarcodeResultEvent;
                    if ( _inProcess )
                    {
                        BarcodeHelper.Instance.Abort();
                        _inProcess = false;
                    }
                    this.Player.Dispose();
                };


                GC.Collect();

                PrepareImages();
            }
            catch (Exception ex)
            {
                ServiceDialogsController.Message(
                    LocalizationController.Translate(LocalizedContentConfig.Title_Error), 
                    LocalizationController.Translate(LocalizedContentConfig.Message_UnableToInitCamera  ) + ex.Message
                );

                VcrUtilsLib.LogsController.LogsController.Write(GetType(), ex);

                Close();
            }
        }

        
        private void PrepareImages()
        {
            var images = WindowsController.ReportEditor.ImageGallery.ImageUploader.ResponsiveImagesContainer.Images;

            // Select is deferred, so the preview items are built when the list view enumerates the
            // gallery images.
            var barcodeImages = images.Select(x => new BarcodeDetectorImagePreviewItem(x.Source));

            ImagesListView.ItemsSource = barcodeImages;
        }

        public void LocalizeStrings()
        {
            Title = LocalizationController.Translate(LocalizedContentConfig.BarcodeReaderTitle);
            DeviceLabel.Content = LocalizationController.Translate(LocalizedContentConfig.DeviceString) + ":";
            OkButton.Content = LocalizationController.Translate(LocalizedContentConfig.OkString);
            CancelButton.Content = LocalizationController.Translate(LocalizedContentConfig.CancelString);
            DetectFromCamButton.Content = LocalizationController.Translate(LocalizedContentConfig.DetectString);
            Detect.Content = LocalizationController.Translate(LocalizedContentConfig.DetectString);
            VinLabel.Content = LocalizationController.Translate(LocalizedContentConfig.VinLabel) + ":";
            LoadButton.Content = LocalizationController.Translate(LocalizedContentConfig.LoadString);

            CamDetect.Header = LocalizationController.Translate(LocalizedContentConfig.BarcodeReaderCameraDetecting);
            PicDetect.Header = LocalizationController.Translate(LocalizedContentConfig.BarcodeReaderPictureDetecting);
            PicVinLabel.Content = LocalizationController.Translate(LocalizedContentConfig.VinLabel) + ":";
            PreviewLabel.Content = LocalizationController.Translate(LocalizedContentConfig.BarcodeReaderSelectImageToDetectLabel);
            GalleryLabel.Content = LocalizationController.Translate(LocalizedContentConfig.DescriptionEditorGalleryLabel);
        }

        public void Decode()
        {
            VinTextBox.Text = LocalizationController.Translate(LocalizedContentConfig.WorkingString);
            DetectFromCamButton.Content = LocalizationController.Translate(LocalizedContentConfig.BreakString);

            // Subscribed for each decode; BarcodeResultEvent and Abort remove it again, so a
            // finished decode leaves no handler attached.
            BarcodeHelper.Instance.BarcodeResultEvent += BarcodeResultEvent;
            BarcodeHelper.Instance.DecodeVinFromCameraAsync(Player);
        }

        public void Abort()
        {
            VinTextBox.Text = LocalizationController.Translate(LocalizedContentConfig.AbortedString);
            DetectFromCamButton.Content = LocalizationController.Translate(LocalizedContentConfig.DetectString);

            BarcodeHelper.Instance.BarcodeResultEvent -= BarcodeResultEvent;
            BarcodeHelper.Instance.Abort();
        }

        private void BarcodeResultEvent(object sender, VinDecoderResultEventArgs vinDecoderResultEventArgs)
        {
            // Updates controls through the window's dispatcher, so it works whichever thread
            // raises the event.
            this.Dispatcher.Invoke(new Action(() =>
            {
                DetectFromCamButton.Content = LocalizationController.Translate(LocalizedContentConfig.DetectString);
                _inProcess = false;
                VinTextBox.Text = vinDecoderResultEventArgs.ResultString;
                BarcodeHelper.Instance.BarcodeResultEvent -= BarcodeResultEvent;
                Result = vinDecoderResultEventArgs.ResultString;
            }));
        }

        private void BarcodeWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var userId = ServiceController.UsersController.ApiProxy.SessionToken.user_id;
            var lastDevice = ServiceController.SystemModel.GetLastUserVideoDevice(userId);

            // With no capture devices the user is warned and the window closes.
            if ( DevicesManager.Instance.Devices.Length == 0 )
            {
                ServiceDialogsController.Message(
                    LocalizationController.Translate(LocalizedContentConfig.Title_Warning), 
                    LocalizationController.Translate( LocalizedContentConfig.Message_UnableToInitCamera ) );
                Close();
            }

            // Prefers the device this user used last; otherwise the first entry is chosen, and
            // that selection change starts the player and saves the device.
            if ( DevicesManager.Instance.Devices.Contains( lastDevice ) )
            {
                DeviceComboBox.Text = lastDevice;
            }
            else
            {
                DeviceComboBox.SelectedIndex = 0;
            }
        }

        private void DeviceComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The player is hidden while it switches to the new device and shown again afterwards;
            // the name is saved per user for the next time the window opens.
            Player.Visibility = Visibility.Hidden;
            var comboBox = sender as ComboBox;
            var devicename = comboBox.SelectedItem.ToString();
            Player.InitBitmap(devicename);
            var userId = ServiceController.UsersController.ApiProxy.SessionToken.user_id;

            ServiceController.SystemModel.SaveLastUserVideoDevice(userId, devicename);
            Player.Visibility = Visibility.Visible;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The same button starts and stops a camera decode, and _inProcess decides which
            // action runs.
            if (_inProcess)
            {
                Abort();
                _inProcess = false;
            }
            else
            {
                Decode();
                _inProcess = true;
            }
        }

        private void Load_Click(object sender, RoutedEventArgs e)
        {
            // Configure open file dialog box
            var dlg = new OpenFileDialog();

            // Display OpenFileDialog by calling ShowDialog method
            var result = dlg.ShowDialog();

            // ShowDialog returns a nullable bool, so only an explicit true loads the file;
            // cancelling leaves the current picture unchanged.
            if (result == true)
            {
                var filename = dlg.FileName;
                BarcodePicture.Source = new BitmapImage(new System.Uri(filename));
                // Clears the old result text and the gallery selection so neither refers to an
                // earlier image.
                ImageDetectVinResult.Text = string.Empty;
                this.ImagesListView.SelectedItem = null;
            }
        }

        private void Detect_Click( object sender, RoutedEventArgs e )
        {
            if( BarcodePicture.Source != null )
            {
                var image = ( BitmapSource )this.BarcodePicture.Source;
                string result = BarcodeHelper.Instance.DecodeFromImage( image );

                // An empty string from DecodeFromImage means nothing was decoded; Result is then
                // left at its previous value, and a message is shown instead.
                if( result != string.Empty )
                {
                    ImageDetectVinResult.Text = result;
                    Result = result;
                }
                else
                {
                    ImageDetectVinResult.Text = LocalizationController.Translate( LocalizedContentConfig.Message_UnableToDecodeVin );
                }
            }
        }

        private void Ok_Click( object sender, RoutedEventArgs e )
        {
            if (Decoded != null )
            {
                // Subscribers receive Result, which is still empty if nothing has been decoded.
                Decoded(this, new VinDecoderResultEventArgs { ResultString = Result });
            }

            this.Close();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            // Closes without raising Decoded.
            this.Close();
        }

        private void BarcodePicture_OnDrop( object sender, DragEventArgs e )
        {

        }

        private void UIElement_OnMouseDown( object sender, MouseButtonEventArgs e )
        {
            // The sender is a gallery preview Image; its source becomes the picture used by
            // Detect_Click.
            var image = sender as Image;
            SelectImage(image);
        }

        private void SelectImage(Image image)
        {
            BarcodePicture.Source = image.Source;
        }
    }
}
