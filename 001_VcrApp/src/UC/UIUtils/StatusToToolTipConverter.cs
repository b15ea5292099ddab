/*
 * Supplies a tooltip for a bound status by passing the value unchanged to
 * StatusesConstantsConfig.GetToolTip. Conversion back is not supported.
 */
using System;
using System.Windows.Data;
using VcrApp.Code.Configs;

namespace VcrApp.UC.UIUtils
{
	internal class StatusToToolTipConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return StatusesConstantsConfig.GetToolTip(value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotImplementedException();
		}
	}
}
