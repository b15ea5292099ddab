/*
 * Maps a bool to visibility for one-way WPF binding: true hides the element by collapsing it, and
 * false shows it.
 */
namespace VcrApp.Code.Converters
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    public class BoolToInvisibilityConverter : IValueConverter
    {
        /// <summary>
        /// The unchecked cast throws when the bound value is not a bool, including null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if ((bool)value == true)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        /// <summary>
        /// Throws, so any binding that uses this converter has to be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
