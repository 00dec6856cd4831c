/*
 * Holds a start and end date, plus a flag meaning all dates.
 */
using System;

namespace pellaVo
{
    public class DateRange
    {
        public DateTime FromDate;
        public DateTime ToDate;
        public bool AllDates = false;
    }
}
