/*
 * Formats a DateTime as the digit strings that queries compare against stored date text: eight
 * digits for a date, fourteen with a 24-hour clock, in the invariant culture.
 */
using System;
using System.Globalization;

namespace SoldeVex.PriveBex.Core.Util
{
    public class DateConverter
    {
        public static readonly DateConverter Instance = new DateConverter();

        public string DatetimeToDateStrDB8(DateTime date)
        {
            return date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        public string DatetimeToDateStrDB14(DateTime date)
        {
            return date.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }
    }
}
