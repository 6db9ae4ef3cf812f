using System;

namespace Core.Utils
{
    public static class TimeUtils
    {
        /// <summary>
        /// Local time, so callers comparing dates see the player's calendar day.
        /// </summary>
        public static DateTime GetDateTimeFromEpochTime(long epochMillis)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(epochMillis).LocalDateTime;
        }
    }
}
