/*
 * Returns true when the bound value lies below the parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;


namespace VcrApp.UC.UIUtils
{
	public class RangeToBooleanConverter : IValueConverter
	{

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Both must already be boxed doubles. An int value or a string parameter throws
			// InvalidCastException.
			return (double)value < (double)parameter;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
