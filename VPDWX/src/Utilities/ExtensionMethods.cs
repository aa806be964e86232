using System;

namespace VPDWX.Utilities
{
    /// <summary>
    /// Conversions for the work, life and elapsed times, which the machines count in seconds.
    /// Whole units are shown; the remainder below the smallest unit is dropped.
    /// </summary>
    public static class ExtensionMethods
    {
        private const int SecondsPerMinute = 60;
        private const int SecondsPerHour = 3600;
        private const int SecondsPerDay = 86400;

        public static int MinutesToSeconds(this int minutes)
        {
            return minutes * SecondsPerMinute;
        }

        public static int HoursToSeconds(this int hours)
        {
            return hours * SecondsPerHour;
        }

        public static uint HoursToSeconds(this uint hours)
        {
            return hours * SecondsPerHour;
        }

        public static uint DaysToSeconds(this uint days)
        {
            return days * SecondsPerDay;
        }

        public static uint SecondsToTotalHours(this uint seconds)
        {
            return seconds / SecondsPerHour;
        }

        public static uint SecondsToTotalDays(this uint seconds)
        {
            return seconds / SecondsPerDay;
        }

        /// <summary>
        /// The whole hours, for an hours field beside a minutes field.
        /// </summary>
        public static string ToStringSecToTotalHours(this int seconds, string format)
        {
            return (seconds / SecondsPerHour).ToString(format);
        }

        /// <summary>
        /// The minutes past the whole hours, for a minutes field beside an hours field.
        /// </summary>
        public static string ToStringSecToMinutes(this int seconds, string format)
        {
            return (seconds % SecondsPerHour / SecondsPerMinute).ToString(format);
        }

        /// <summary>
        /// 5400 gives "1:30"; 3723 with "D2", "D2", "h", "m" gives "01h02m".
        /// </summary>
        public static string ToStringSecToHourMinute(this uint seconds, string hourFormat = "D", string minuteFormat = "D2", string hourUnit = ":", string minuteUnit = "")
        {
            return (seconds / SecondsPerHour).ToString(hourFormat) + hourUnit
                + (seconds % SecondsPerHour / SecondsPerMinute).ToString(minuteFormat) + minuteUnit;
        }

        /// <summary>
        /// A remaining time as whole minutes and seconds: 3725 with "D2", "D2", "m", "s" gives "62m05s".
        /// </summary>
        public static string ToStringSecToMinuteSecond(this uint seconds, string minuteFormat, string secondFormat, string minuteUnit, string secondUnit)
        {
            return (seconds / SecondsPerMinute).ToString(minuteFormat) + minuteUnit
                + (seconds % SecondsPerMinute).ToString(secondFormat) + secondUnit;
        }

        /// <summary>
        /// 90000 with "D3", "D2", "d", "h" gives "001d01h".
        /// </summary>
        public static string ToStringSecToDayHour(this uint seconds, string dayFormat, string hourFormat, string dayUnit, string hourUnit)
        {
            return (seconds / SecondsPerDay).ToString(dayFormat) + dayUnit
                + (seconds % SecondsPerDay / SecondsPerHour).ToString(hourFormat) + hourUnit;
        }

        /// <summary>
        /// Hours and minutes as ToStringSecToHourMinute shows them: 1 h 30 min gives "1:30".
        /// </summary>
        public static string ToStringTimeSpanToHourMinut(this TimeSpan time)
        {
            return ((uint)time.TotalSeconds).ToStringSecToHourMinute();
        }
    }
}
