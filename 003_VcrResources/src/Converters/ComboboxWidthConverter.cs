/*
 * One-way binding converter that returns the incoming width as a whole number 50 smaller;
 * converting back throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace VcrResources.Converters
{
    internal class ComboboxWidthConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert.ToInt32 rounds a double to the nearest even integer, so 120.5 becomes 120
            // and the result is 70.
            var i = System.Convert.ToInt32(value);

            i = i - 50;

            return i;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
