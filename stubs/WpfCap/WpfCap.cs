/*
 * Stand-in for the WpfCap webcam library, which no package registry serves: the camera is a device
 * and is not rebuilt here. DevicesManager lists one capture device that gives blank frames, and
 * CapPlayer is an Image that shows a blank frame of the program's own, so the camera and barcode
 * windows open, a picture can be loaded and decoded, and a camera shot gives a blank image.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WpfCap
{
    public class DevicesManager
    {
        private static readonly DevicesManager _instance = new DevicesManager();

        public static DevicesManager Instance
        {
            get { return _instance; }
        }

        private const string BlankDevice = "Blank camera";

        public string[] Devices { get; private set; }

        private DevicesManager()
        {
            Devices = new[] { BlankDevice };
        }

        public static void RefreshDevices()
        {
            _instance.Devices = new[] { BlankDevice };
        }
    }

    public class CapPlayer : Image, IDisposable
    {
        public string DeviceName { get; private set; }

        public void InitBitmap(string deviceName)
        {
            DeviceName = deviceName;
            var frame = BitmapSource.Create(640, 480, 96, 96, PixelFormats.Gray8, null, new byte[640 * 480], 640);
            frame.Freeze();
            Source = frame;
        }

        public void Dispose()
        {
            Source = null;
            DeviceName = null;
        }
    }
}
