/*
 * A WPF binding converter that shows a null or empty value as the literal text NOT SPECIFIED and
 * any other value as its ToString result. Converting back is not supported and throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace VcrApp
{
    public class EmptyStringToNotSpecifiedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.ToString() == "")
            {
                return "NOT SPECIFIED";
            }
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
