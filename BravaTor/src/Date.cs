/*
 * Checks that the text parses as a date, then puts a zero before a one-digit first field, so
 * "5/03/2020" becomes "05/03/2020".
 */
using System;

namespace BravaTor
{
    public class Date 
    {
        public static string FixDate(string date)
        {
            DateTime d = new DateTime();
            if (!DateTime.TryParse(date, out d))
                throw new FormatException("DateHelper.FixDate : Input string is not a correct date");
            return (date.IndexOf('/') == 1 ) ? "0" + date : date;
        }
    }
}
