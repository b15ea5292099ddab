using VcrApp.Code.Connection;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.FilesAndImages;
using VcrApp.Properties;
using VcrApp.UC;
using VcrApp.UC.ReportEditor;
using VcrLocalization.Localization;
using VcrUtilsLib;
using VcrUtilsLib.LogsController.MessageFormatters;
using VcrUtilsLib.LogsINotify;

namespace VcrApp.Code.Configs
{
    public class BarcodeConfig
    {
        public BarcodeConfig()
        {
        }

        public static int BarcodeReadTimeOut = 10 * 1000;
        public static int BarcodePeriod = 100;
        public static int BarcodeTimes = BarcodeReadTimeOut / BarcodePeriod;
    }
}
