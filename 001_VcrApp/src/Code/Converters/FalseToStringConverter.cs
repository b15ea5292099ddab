/*
 * Turns a false bound value into a localized VIN-decoding status message and a true value into
 * null, for one-way WPF binding. The message comes from global state at the moment of conversion.
 * It is the waiting text while VinController reports a decode in progress, the offline message in
 * offline mode, and the no-access message otherwise.
 */
namespace VcrApp.Code.Converters
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    using VcrApp.Code.Controllers;
    using VcrApp.Code.Controllers.ContentControllers;
    using VcrApp.Code.Controllers.ServiceControllers;

    using VcrLocalization.Localization;

    public class FalseToStringConverter : IValueConverter
    {
        #region Methods

        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Only the parameter's type is checked, not its content; any other value or parameter
            // type ends in InvalidOperationException.
            if ((value is bool) && (parameter is string))
            {
                if ((bool)value == false)
                {
                    string result;
                    // The checks run in priority order, so a decode in progress shows the waiting
                    // text even in offline mode.
                    if (VinController.DecodeIsInProcess)
                    {
                        result = LocalizationController.Translate(LocalizedContentConfig.WaitingString);
                    }
                    else if(ServiceController.OnlineStatusController.OfflineMode)
                    {
                        result = LocalizationController.Translate(LocalizedContentConfig.VinDecodeOfflineMessage);
                    }
                    else
                    {
                        result = LocalizationController.Translate(LocalizedContentConfig.VinDecodeNoAccessMessage);
                    }
                    return result;
                }
                else
                {
                    // A true value yields null rather than a message.
                    return null;
                }
            }
            throw new InvalidOperationException("The value must be a boolean and parameter must be a string");
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
