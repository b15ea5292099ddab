/*
 * Shared date and time settings: the format strings and en-US culture used by DateTimeHelper, the
 * server time zone with a fixed fallback offset, and bounds for hours and minutes.
 */
using System.Globalization;

namespace VcrUtilsLib.Configs
{
    public static class DateTimeConfig
    {
        /// <summary>
        /// Read once at type initialization, so it stays at that day's midnight for the rest of the
        /// process.
        /// </summary>
        public static System.DateTime DefaultDateTime = System.DateTime.Now.Date;
        public static string DateTimeSerializingFormat = "MMM dd, yyyy - hh:mm:ss tt";

        public static string TimingLogFormat = "HH-mm-ss";

        public static string DateTimeShortFormat = "MMM-dd-yyyy";
        public static string DateTimeToLogFormat = "HH:mm:ss";
        public static CultureInfo DateTimeCultureInfo = new CultureInfo("en-US");

        public static string ServerTimeZoneId = "Central Standard Time (Mexico)";
        public static int ServerTimeUtcOffset = -6;

        public const int MaxHourValue = 23;
        public const int MinHourValue = 0;

        public const int MaxMinutesValue = 59;
        public const int MinMinutesValue = 0;

        public const int DefaultHour = 0;
        public const int DefaultMinutes = 0;
    }
}
