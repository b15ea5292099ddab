using System;
using System.Windows.Data;
using VcrApp.Code.Helpers;

namespace VcrApp.UC.UIUtils
{
	/// <summary>
	/// Shows a vehicle_state lookup id as its cached condition name in the inventory grid.
	/// </summary>
	internal class ConditionIdToNameConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return InventoryInfoHelper.GetCondition((long)value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new System.NotImplementedException();
		}
	}
}
