/*
 * Lets WPF bindings show translated text: Convert passes the bound value's ToString to
 * LocalizationController.Translate, so a null value throws, and ConvertBack always throws, so no
 * binding using it can write back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace VcrLocalization.Localization
{
    class LocalizationStringsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return LocalizationController.Translate(value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
