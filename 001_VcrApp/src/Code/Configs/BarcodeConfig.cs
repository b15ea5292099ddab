/*
 * Static barcode timing values: a 10 000 ms timeout polled every 100 ms gives BarcodeTimes = 100
 * attempts, computed once at type load.
 */
using VcrApp.Code.Controllers;
using VcrApp.UC;
using VcrApp.UC.ReportEditor;
using VcrLocalization.Localization;
using VcrUtilsLib;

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
