/*
 * Turns a wrap panel's Orientation into a MaxWidth. Vertical gives 400. Any other value gives
 * positive infinity, meaning no limit, and that includes null or a value that is not an
 * Orientation.
 */
namespace VcrApp.Code.Converters
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// Limits the width of a panel while the bound wrap panel is laid out vertically
    /// </summary>
    public class OrientationToMaxWidthConverter : IValueConverter
    {
        #region Methods

        private const double VerticalMaxWidth = 400;

        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value is Orientation && (Orientation)value == Orientation.Vertical)
            {
                return VerticalMaxWidth;
            }
            return double.PositiveInfinity;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The converter is one-way; a two-way binding would throw here.
            throw new NotSupportedException();
        }

        #endregion
    }
}
