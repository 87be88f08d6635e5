/*
 * Formats a date as year, month and day digits with no separators, such as "yyyyMMdd", the same
 * under any culture.
 */
using System;
using System.Globalization;

namespace Pelsalio.Shared.Helpers
{
    public static class DateHelper
    {
        public static string GetDateString(this DateTime date)
        {
            return date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }
    }
}
