/*
 * Turns a boolean flag into a localized hint to tap again to edit, or into an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using VcrLocalization.Localization;


namespace VcrApp.UC.UIUtils
{
	public class TapToEditConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The value is unboxed directly, so null or a value that is not a bool throws.
			if ((bool)value)
			{
				return LocalizationController.Translate(VcrLocalization.Localization.LocalizedContentConfig.InventoryDataGridTapAgainToEdit);
			}
			return "";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
