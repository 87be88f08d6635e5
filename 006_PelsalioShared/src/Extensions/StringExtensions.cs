/*
 * Extension methods that parse fixed-width date strings under the invariant culture and wrap the
 * null-or-empty check.
 */
using System;
using System.Globalization;

namespace Pelsalio.Shared.Extensions
{
    public static class StringExtensions
    {
        public static DateTime GetDateFromYYYYMMDD(this string yyyymmdd)
        {
            // Input must be exactly eight digits, e.g. "20240131" gives 31 January 2024; anything
            // else throws.
            return DateTime.ParseExact(yyyymmdd, "yyyyMMdd", CultureInfo.InvariantCulture);
        }
        public static DateTime GetDateFromDDMMYY(this string ddmmyy)
        {
            // The two-digit year is mapped to a century by the invariant calendar's rules.
            return DateTime.ParseExact(ddmmyy, "ddMMyy", CultureInfo.InvariantCulture);
        }

        public static bool IsNullOrEmpty(this string data)
        {
            return String.IsNullOrEmpty(data);
        }
    }
}
