/*
 * Reads barcode text with one shared ZXing reader, exposed through the static Instance.
 * DecodeFromImage decodes a single bitmap synchronously and returns an empty string when nothing
 * is found. DecodeVinFromCameraAsync stores the Image control, starts a stopwatch and runs a
 * polling loop on an abortable background worker. The loop reads the image's current source, tries
 * to decode it and sleeps between tries until it gets a result or uses up its attempts. The
 * outcome and the elapsed milliseconds are raised through BarcodeResultEvent, with empty text on
 * failure after an error message is shown.
 */
using System.Windows;
using System.Windows.Controls;
using ZXing;
using ZXing.Common;
using VcrUtilsLib.Helpers.IO;
using System.Windows.Media.Imaging;
using System;
using VcrUtilsLib;
using System.Diagnostics;
using VcrApp.Code.Controllers;
using VcrApp.Code.Configs;
using VcrLocalization.Localization;

namespace VcrApp.Code.Helpers
{
    public class BarcodeHelper : DependencyObject
    {
        private ZXing.BarcodeReader _reader = new BarcodeReader();

        public static BarcodeHelper Instance;

        public EventHandler<VinDecoderResultEventArgs> BarcodeResultEvent;
        static BarcodeHelper()
        {
            Instance = new BarcodeHelper();
        }
        private BarcodeHelper()
        {
        }
        public string DecodeFromImage(BitmapSource bitmapSource)
        {
            var luminanceSource = new BitmapSourceLuminanceSource(bitmapSource);
            var result = _reader.Decode(luminanceSource);
            if (result != null)
            {
                return result.Text;
            }
            else
            {
                return string.Empty;
            }
        }
        private Stopwatch _stopwatch;
        private Image _image;
        public void DecodeVinFromCameraAsync(Image image)
        {

            _stopwatch = Stopwatch.StartNew();
            _image = image;

            // A new worker is created on each call and replaces the field, so Abort targets the
            // most recent one.
            abgw = new VcrUtilsLib.AbortableBackgroundWorker();
            abgw.DoWork += vinDecoderDoWork;
            abgw.RunWorkerAsync();
        }

        /// <summary>
        /// Requires an earlier DecodeVinFromCameraAsync call, since the worker field is null until
        /// then.
        /// </summary>
        public void Abort()
        {
            abgw.Abort();
        }
        private AbortableBackgroundWorker abgw;
        private void vinDecoderDoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                var timesTriedToDecodeVin = 0;
                Result result = null;
                LuminanceSource ls=null;
                // The counter starts at 0 and the test is <=, so there are at most BarcodeTimes +
                // 1 attempts; for example, 3 allows 4 tries.
                while ((result == null) && (timesTriedToDecodeVin <= BarcodeConfig.BarcodeTimes))
                {
                    // The Image's Source belongs to the UI thread, so a fresh snapshot is taken
                    // through a synchronous Dispatcher.Invoke on every try.
                    _image.Dispatcher.Invoke(new Action(()=>{ls = new BitmapSourceLuminanceSource((BitmapSource)_image.Source);}));
                    result = _reader.Decode(ls);
                    ++timesTriedToDecodeVin;
                    // The sleep also follows a successful try, so the elapsed time includes one
                    // final period.
                    System.Threading.Thread.Sleep(BarcodeConfig.BarcodePeriod);
                }

                _stopwatch.Stop();

                if (result == null)
                {
                    ServiceDialogsController.Message(
                        LocalizationController.Translate(LocalizedContentConfig.Title_Error),
                        LocalizationController.Translate(LocalizedContentConfig.Message_UnableToDecodeVin));

                    // Handlers run on the worker thread, not the UI thread.
                    if (this.BarcodeResultEvent != null)
                    {
                        this.BarcodeResultEvent(this, new VinDecoderResultEventArgs { Msecs = _stopwatch.ElapsedMilliseconds, ResultString = string.Empty });
                    }
                }
                else
                {
                    var barcodeResultString = result.Text;
                    if (this.BarcodeResultEvent != null)
                    {
                        this.BarcodeResultEvent(this, new VinDecoderResultEventArgs { Msecs = _stopwatch.ElapsedMilliseconds, ResultString = barcodeResultString });
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // An abort ends the loop with only a console message, and no event is raised.
                VcrUtilsLib.Helpers.IO.ConsoleHelper.WriteLine("Aborted");
            }
            catch (Exception )
            {
                throw;
            }
        }

    }
}
