/*
 * Turns a numeric grade into display text. It scales the grade by ten, rounds it to an integer
 * key, and reads that key from a table of strings built once for the whole type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace VcrApp.UC.UIUtils
{
	public class GradeToStringConverter : IValueConverter
	{

		public static GradeToStringConverter Instance = new GradeToStringConverter();

		private static Dictionary<int, string> Stringfy;

		static GradeToStringConverter()
		{
			//that's garbage really
			//but it's better that division operations in every single cell that uses it
			Stringfy = new Dictionary<int, string>();

			// A value of -1.0 becomes key -10, which shows as an empty cell.
			Stringfy.Add(-10, "");
			for(var i = 00; i <= 50; i++)
			{
				// Keys 0 to 50 map to "0" through "5", formatted with the thread culture at type
				// initialization.
				Stringfy.Add(i, (i/10.0).ToString());
			}
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var d = System.Convert.ToDouble(value);
			// For example, 3.46 becomes 34.6, which rounds to 35 and gives "3.5". A rounded key
			// outside -10 and 0–50 throws KeyNotFoundException.
			var result = Stringfy[(int)Math.Round(d*10)];
			return result;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
