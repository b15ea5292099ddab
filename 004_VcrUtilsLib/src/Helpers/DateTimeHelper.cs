/*
 * Extension methods format DateTime values with the formats and en-US culture from DateTimeConfig,
 * so the output does not depend on the machine's culture. The class also converts to epoch
 * seconds, parses a year-month-day hour:minute:second string, and shifts local time to the
 * configured server zone.
 */
using System;
using System.Linq;
using VcrUtilsLib.Configs;


namespace VcrUtilsLib.Helpers
{
    public static class DateTimeHelper
    {
        public static readonly DateTime Origin = new DateTime(1970, 1, 1, 0, 0, 0, 0);   //1970 first date ,how much secs passed from 01-01-1970

        public static string ToVcrTimeString(this DateTime dateTime)
        {
            var str = dateTime.ToString(DateTimeConfig.DateTimeSerializingFormat, DateTimeConfig.DateTimeCultureInfo);
            return str;
        }

        public static string ToTimingLogTimeString(this DateTime dateTime)
        {
            var str = dateTime.ToString(DateTimeConfig.TimingLogFormat, DateTimeConfig.DateTimeCultureInfo);
            return str;
        }

        public static string ToDayOfMonthAndYearString(this DateTime dateTime)
        {
            var str = dateTime.ToString(DateTimeConfig.DateTimeShortFormat, DateTimeConfig.DateTimeCultureInfo);
            return str;
        }

        public static string ToLogString(this DateTime dateTime)
        {
            var str = dateTime.ToString(DateTimeConfig.DateTimeToLogFormat, DateTimeConfig.DateTimeCultureInfo);
            return str;
        }

        public static int ToTimeStamp(this DateTime dateTime)
        {
            // Origin has no time zone kind and no conversion happens, so the count is seconds on
            // the input's own clock. Fractions are floored: 90.5 seconds after Origin gives 90.
            return (int)Math.Floor((dateTime - Origin).TotalSeconds);
        }

        public static DateTime ParseDateTime(string dateTimeString, string defaultMarker)
        {
            try
            {
                // Empty, whitespace or marker input gives DefaultDateTime. Input that cannot be
                // parsed gives default(DateTime), which is DateTime.MinValue, so callers can tell
                // the two cases apart.
                if (string.IsNullOrWhiteSpace(dateTimeString) || dateTimeString == defaultMarker)
                {
                    return DateTimeConfig.DefaultDateTime;
                }

                // Only the first two space-separated chunks are read. The date splits on '-' into
                // year, month and day, and the time splits on ':' into hour, minute and second;
                // any later chunk is ignored.
                var chunks = dateTimeString.Split(' ');

                var dateChunks = chunks[0].Split('-');
                var timeChunks = chunks[1].Split(':');

                var result = new DateTime(
                                    Convert.ToInt32(dateChunks[0]),
                                    Convert.ToInt32(dateChunks[1]),
                                    Convert.ToInt32(dateChunks[2]),
                                    Convert.ToInt32(timeChunks[0]),
                                    Convert.ToInt32(timeChunks[1]),
                                    Convert.ToInt32(timeChunks[2])
                    );

                return result;
            }
            catch (Exception)
            {
                return default(DateTime);
            }
        }

        public static DateTime SynchronizeDateTime(DateTime local)
        {
            var timezone =
                TimeZoneInfo.GetSystemTimeZones()
                    .FirstOrDefault(x => x.Id == DateTimeConfig.ServerTimeZoneId);

            if (timezone != null)
            {
                // With TimeZoneInfo.Local as the source, ConvertTime throws ArgumentException for
                // a Utc-kind input, and nothing here catches it.
                return TimeZoneInfo.ConvertTime(local, TimeZoneInfo.Local, timezone);
            }

            // The fallback uses a fixed offset with no daylight rule: 15:00 local at UTC+1 becomes
            // 14:00 UTC, then 08:00.
            return TimeZoneInfo.ConvertTimeToUtc(local).AddHours(DateTimeConfig.ServerTimeUtcOffset);
        }
    }
}
