/*
 * Converts a numeric binding value to that value plus 45, so 600 becomes 645.0; null passes
 * through as null, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace VcrApp
{
    public class WindowHeightConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if( value != null )
            {
                var val = System.Convert.ToDouble( value );
                return val + 45.0;
            }

            return null;
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            throw new NotSupportedException();
        }
    }
}
