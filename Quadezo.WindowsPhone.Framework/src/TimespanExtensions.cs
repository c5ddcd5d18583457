/*
 * Formats times of day as colon-separated text.
 */
using System;

namespace Quadezo.WindowsPhone.Framework
{
    public static class TimespanExtensions
    {
        public static string ToFormatedString(this TimeSpan time, bool is_24 = true)
        {
            // The format string has three placeholders, so the milliseconds argument never
            // appears; each part below 10 gets a leading zero, so 9:05:03 becomes "09:05:03".
            if (is_24)
                return string.Format("{0}:{1}:{2}",
                    time.Hours >= 10 ? time.Hours.ToString() : "0" + time.Hours,
                    time.Minutes >= 10 ? time.Minutes.ToString() : "0" + time.Minutes,
                    time.Seconds >= 10 ? time.Seconds.ToString() : "0" + time.Seconds,
                    time.Milliseconds >= 10 ? time.Milliseconds.ToString() : "0" + time.Milliseconds);
            else
                return string.Format("{0}:{1}:{2}",
                    time.Hours % 12 == 0 ? "12" : time.Hours % 12 >= 10 ? (time.Hours % 12).ToString() : "0" + time.Hours % 12,
                    time.Minutes >= 10 ? time.Minutes.ToString() : "0" + time.Minutes,
                    time.Seconds >= 10 ? time.Seconds.ToString() : "0" + time.Seconds,
                    time.Milliseconds >= 10 ? time.Milliseconds.ToString() : "0" + time.Milliseconds);
        }

        public static string ToFormatedString(this DateTime date)
        {
            // Short time follows the current culture, and seconds and milliseconds are not padded,
            // so 14:05:09.040 in an en-US culture gives "2:05 PM.9.40".
            string str = date.ToShortTimeString() + "." + date.TimeOfDay.Seconds + "." + date.TimeOfDay.Milliseconds;
            return str;
        }
    }
}
