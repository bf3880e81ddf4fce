// Part of the maker's support library, rebuilt from its callers in src/.
using System;

namespace Obremex.CommonLib.Util
{
    /// <summary>
    /// Time conversions.
    /// </summary>
    public static class TimeHelper
    {
        /// <summary>
        /// Unix time in seconds to a UTC DateTime.
        /// </summary>
        public static DateTime toDateTime(long unixTime)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTime);
        }
    }
}
