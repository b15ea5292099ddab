/*
 * Packs two bound row definitions into one RowDefinitionsContainer, so a multi-binding produces
 * both rows as a single object.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using VcrResources.Containers;

namespace VcrApp.UC.UIUtils
{
	internal class InventoryWindowControlsResizingConverter: IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Position sets the role: values[0] becomes the top row and values[1] the bottom. A
			// value that is not a RowDefinition becomes null, and fewer than two values throws.
			return new RowDefinitionsContainer
			       {
			       		TopRowDefinition = values[0] as RowDefinition,
			       		BottomRowDefinition = values[1] as RowDefinition
			       };
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
