/*
 * Network timeouts, retry counts and page limits held as consts, which are copied into callers at
 * compile time.
 */
namespace VcrApp.Code.Configs
{
    public class NetworkingConfig {
        public const int WebClientTimeout = 180000;
        public const int PingTimeout = 3000;
        public const int VehiclesPageLimit = 100;
        public const int PingRepeatDelay = 10000;

        public const int FileDownloadingTryNumbers = 5;

        public const int ParallelImagesUploadingTryNumbers = 5;

        public const string UpdatingCenterUrl = "http://app.desktop.example/vir/";
        /// <summary>
        /// Built from UpdatingCenterUrl at compile time, so both URLs change together; its file
        /// name matches ConstantDirectoryNamesConfig.LocalizationArchive.
        /// </summary>
        public const string LocalizationArchiveUrl = UpdatingCenterUrl + "localization.rar";

        public const int LoginCacheActualTimeSeconds = 300;
    }
}
