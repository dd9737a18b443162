/*
 * Parses a date string with Convert.ToDateTime and rebuilds only its date as year-month-day, with
 * the month and day zero-padded, followed by a fixed time. Any time in the input is dropped. An
 * unparseable string throws FormatException to the caller. The three methods differ only in the
 * time suffix: " 0:00:00", " 00:00:00" or " 23:59:59".
 */
using System;

namespace GalviRia.Util
{
    class DateTimeUtil
    {
        public static string parseDataTime(string dateTimeString)
        {
            // Parsing uses the current culture. Month 3 and day 5 come out as "03" and "05", while
            // the year is written unpadded.
            DateTime time = Convert.ToDateTime(dateTimeString);
            string year = time.Year.ToString();
            string month;
            if (time.Month >= 10)
                month = time.Month + "";
            else
                month = "0" + time.Month;
            string day;
            if (time.Day >= 10)
                day = time.Day + "";
            else
                day = "0" + time.Day;
            // The hour here is a single "0", unlike the "00" written by parseStartTime.
            return year + "-" + month + "-" + day + " 0:00:00";
        }

        public static string parseStartTime(string dateTimeString)
        {
            DateTime time = Convert.ToDateTime(dateTimeString);
            string year = time.Year.ToString();
            string month;
            if (time.Month >= 10)
                month = time.Month + "";
            else
                month = "0" + time.Month;
            string day;
            if (time.Day >= 10)
                day = time.Day + "";
            else
                day = "0" + time.Day;
            return year + "-" + month + "-" + day + " 00:00:00";
        }

        public static string parseEndTime(string dateTimeString)
        {
            DateTime time = Convert.ToDateTime(dateTimeString);
            string year = time.Year.ToString();
            string month;
            if (time.Month >= 10)
                month = time.Month + "";
            else
                month = "0" + time.Month;
            string day;
            if (time.Day >= 10)
                day = time.Day + "";
            else
                day = "0" + time.Day;
            // This is the last whole second of the day, so times within that final second compare
            // as later.
            return year + "-" + month + "-" + day + " 23:59:59";
        }

    }
}
