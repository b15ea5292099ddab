/*
 * Loads a WPF resource dictionary the first time the type is used and exposes its EmptyImage
 * entry.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows;

namespace VcrApp.Code.Configs
{
    public static class ImagesConfig {
        static ImagesConfig() {
            var resDict = new ResourceDictionary() { 
                Source = new Uri("pack://application:,,,/VcrResources;component/Resources/VIRImages.xaml", UriKind.RelativeOrAbsolute) 
            };
            // The as cast leaves EmptyBitmap null, instead of throwing, if that entry is not a
            // BitmapImage.
            EmptyBitmap = resDict["EmptyImage"] as BitmapImage;
        }

        public static BitmapImage EmptyBitmap {get;set;}
    }
}
