/*
 * Picks a layout orientation by comparing a bound number with a threshold given as the converter
 * parameter. Conversion back is not supported.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;

namespace VcrApp.UC.UIUtils
{
	public class GreaterThanToOrientationConverter: IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			double distance = System.Convert.ToDouble(value);
			double maxDistance = System.Convert.ToDouble(parameter);

			// Only a value strictly greater than the threshold gives Horizontal. For example, 600
			// against 500 is Horizontal, while 500 against 500 is Vertical.
			Orientation result = (Orientation)(distance > maxDistance ? Orientation.Horizontal : Orientation.Vertical);

			return result;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
