// Stands in for the COSXML SDK (namespace COSXML.Utils): the time helper the callers use.
using System;

namespace COSXML.Utils
{
    public enum TimeUnit
    {
        SECONDS
    }

    public static class TimeUtils
    {
        /// <summary>
        /// Now as Unix time in the given unit.
        /// </summary>
        public static long GetCurrentTime(TimeUnit unit)
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
