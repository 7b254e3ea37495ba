/*
 * Finds working days by stepping one calendar day at a time past days that are either listed
 * holidays or weekly rest days. GetMonthWorkDay repeats the single-step methods a given number of
 * times in the direction of its sign, and GetMonthWorkLastDay starts that walk from the last day
 * of a month. Both step methods consult the two check methods, which read the Holidays and
 * DayOfWeeks arrays.
 */
using System;

namespace H
{
    /// <summary>
    /// 工作日
    /// </summary>
    public class WorkDay
    {
        private string[] _Holidays;
        /// <summary>
        /// 假日集合:11-11=11月11日假日或2008-11-11
        /// </summary>
        public string[] Holidays
        {
            get { return _Holidays; }
            set { _Holidays = value; }
        }

        private DayOfWeek[] _DayOfWeeks;
        /// <summary>
        /// 一周中的指定的休息日
        /// </summary>
        public DayOfWeek[] DayOfWeeks
        {
            get { return _DayOfWeeks; }
            set { _DayOfWeeks = value; }
        }
        /// <summary>
        /// 工作日
        /// </summary>
        public WorkDay()
        {
            // By default no holidays are listed and Saturday and Sunday are the rest days.
            this.Holidays = new string[] { };
            this.DayOfWeeks = new DayOfWeek[] { DayOfWeek.Saturday, DayOfWeek.Sunday };
        }
        /// <summary>
        /// 工作日
        /// </summary>
        /// <param name="holidays">假日集合</param>
        /// <param name="dayOfWeeks">一周中的休息日</param>
        public WorkDay(string[] holidays, DayOfWeek[] dayOfWeeks)
        {
            // The arrays are kept as passed; the check methods iterate them on every step, so
            // neither may be null.
            this.Holidays = holidays;
            this.DayOfWeeks = dayOfWeeks;
        }
        #region 工作日的计算方法

        /// <summary>
        /// 从指定月的最后一天起计算工作日
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="i"></param>
        /// <returns></returns>
        public DateTime GetMonthWorkLastDay(int year, int month, int i)
        {
            // The walk starts from the last day and moves before testing, so i = -1 returns the
            // last working day before it; with the default rest days, a month ending on a Saturday
            // gives the Friday before. With i = 0 the last day is returned even when it is a rest
            // day.
            DateTime d = new DateTime(year, month, DateTime.DaysInMonth(year, month));
            d = GetMonthWorkDay(d, i);
            return d;
        }

        /// <summary>
        /// 计算本月的工作日期
        /// </summary>
        /// <returns></returns>
        public DateTime GetMonthWorkDay(DateTime date, int i)
        {
            // The sign of i picks the direction and its size the number of working days to move;
            // the result may fall in another month.
            if (i < 0)
            {
                for (int j = 0; j < Math.Abs(i); j++)
                {
                    date = GetBeforeWorkDay(date);
                }
            }
            if (i > 0)
            {
                for (int j = 0; j < Math.Abs(i); j++)
                {
                    date = GetNextWorkDay(date);
                }
            }
            return date;
        }
        /// <summary>
        /// 计算前一个工作日
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public DateTime GetBeforeWorkDay(DateTime date)
        {
            TimeSpan ts = new TimeSpan(1, 0, 0, 0);
            date = date.Subtract(ts);
            // Recursion continues until a day is neither a holiday nor a rest day, so DayOfWeeks
            // must leave at least one day of the week free or the calls never end; the time of day
            // on date is kept.
            if (CheckFilterMonthHoliday(date) || CheckFilterWeekRestDay(date))
            {
                return GetBeforeWorkDay(date);
            }
            return date;
        }

        /// <summary>
        /// 计算后一个工作日
        /// </summary>
        /// <returns></returns>
        public DateTime GetNextWorkDay(DateTime date)
        {
            // Subtracting a negative one-day span moves the date one day forward.
            TimeSpan ts = new TimeSpan(-1, 0, 0, 0);
            date = date.Subtract(ts);
            if (CheckFilterMonthHoliday(date) || CheckFilterWeekRestDay(date))
            {
                return GetNextWorkDay(date);
            }
            return date;
        }
        /// <summary>
        /// 过滤周末
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public virtual bool CheckFilterWeekRestDay(DateTime date)
        {
            // Being virtual, a subclass can change which days count as rest days, and both step
            // methods will use that rule.
            foreach (DayOfWeek d in this.DayOfWeeks)
            {
                if (d == date.DayOfWeek)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 过滤节假日
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool CheckFilterMonthHoliday(DateTime date)
        {
            int month = date.Month;
            // Month and day are written without leading zeros, so an entry such as 11-11 matches
            // but 01-05 never does; entries must use the same unpadded form.
            string normalHoliday = month + "-" + date.Day;
            // The form prefixed with the year matches only in that year, while the month-day form
            // matches in every year.
            string specialHoliday = date.Year + "-" + normalHoliday;
            foreach (string str in this.Holidays )
            {
                if (normalHoliday == str)
                {
                    return true;
                }
                if (specialHoliday == str)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
