/*
 * A WPF value converter whose Convert returns null for every input and whose ConvertBack throws
 * NotSupportedException.
 */
using System;
using System.Windows.Data;

namespace VcrApp.Code
{
    public class ImagesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
