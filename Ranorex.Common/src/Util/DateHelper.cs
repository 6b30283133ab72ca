using System;
using System.Globalization;

namespace Ranorex.Common.Util
{
    public static class DateHelper
    {
        /// <summary>
        /// Retrieves the suffix of the day corresponding to the date
        /// </summary>
        /// <param name="day">The day corresponding to a date e.g. 1 if the date is 01.11.2015 </param>
        /// <returns>the suffix of the day (e.g. "st" as in 1st )</returns>
        public static string GetDaySuffix(int day)
        {
            // Only 1, 21 and 31 take "st", 2 and 22 take "nd", and 3 and 23 take "rd". Everything
            // else, including 11, 12 and 13, gets "th".
            switch (day)
            {
                case 1:
                case 21:
                case 31:
                    return "st";
                case 2:
                case 22:
                    return "nd";
                case 3:
                case 23:
                    return "rd";
                default:
                    return "th";
            }
        }
        
        /// <summary>
        /// Retrieves a string formatted date based on the current UI culture set
        /// </summary>
        /// <param name="date">The date to be formatted</param>
        /// <param name="currentCulture">The current UI culture</param>
        /// <returns>The date formatted according to the current UI culture</returns>
        public static string GetFormattedDateByUICulture(DateTime date, CultureInfo currentCulture)
        {
            string dateStr;
            // Japanese order is year, month, day, each followed by a label. The labels come from
            // the Localization resources, not from currentCulture.
            if (currentCulture.TwoLetterISOLanguageName == "ja")
            {
                dateStr = String.Format("{0}{1}{2}{3}{4}{5}", date.Year, Localization.DateYearLabel, date.Month, Localization.DateMonthLabel, date.Day, Localization.DateDayLabel);
            }
            else
            {
                // For other cultures, 1 Nov 2015 in en-US gives "November 1st, 2015". The month
                // name follows the culture, but the suffix is always English.
                string daySuffix = GetDaySuffix(date.Day);
                string convertedMonth = date.ToString("MMMM", currentCulture);
                dateStr = String.Format("{0} {1}{2}, {3}", convertedMonth, date.Day, daySuffix, date.Year);
            }

            return dateStr;
        }
    }
}
