/*
 * Checks WorkDay, which steps through dates while skipping rest days and configured holidays. A
 * holiday written as month-day applies every year, while one written as year-month-day applies to
 * that date only, and entries with zero padding do not match. Rest days default to Saturday and
 * Sunday and can be replaced through the constructor. The month methods count a signed number of
 * working days from a start date or from a month's last day.
 */
using System;
using Xunit;

namespace H.Tests
{
    public class WorkDayTests
    {
        // 2024-03-01 is a Friday.
        private static readonly DateTime Friday = new DateTime(2024, 3, 1);

        [Fact]
        public void NextAndPreviousWorkingDaySkipWeekendsAndHolidays()
        {
            WorkDay plain = new WorkDay();
            Assert.Equal(new DateTime(2024, 3, 4), plain.GetNextWorkDay(Friday));
            Assert.Equal(Friday, plain.GetBeforeWorkDay(new DateTime(2024, 3, 4)));

            WorkDay withHolidays = new WorkDay { Holidays = new[] { "3-4", "2024-3-5", "2025-3-6" } };
            // Monday matches the yearly "3-4" and Tuesday the dated "2024-3-5", so Wednesday is
            // next; the 2025 entry has no effect in 2024.
            Assert.Equal(new DateTime(2024, 3, 6), withHolidays.GetNextWorkDay(Friday));
            Assert.Equal(Friday, withHolidays.GetBeforeWorkDay(new DateTime(2024, 3, 6)));
            // In 2025, Thursday 6 March matches its dated entry, so Wednesday's next working day
            // is Friday.
            Assert.Equal(new DateTime(2025, 3, 7), withHolidays.GetNextWorkDay(new DateTime(2025, 3, 5)));
        }

        [Fact]
        public void HolidaysWrittenWithZeroPaddingNeverMatch()
        {
            WorkDay padded = new WorkDay { Holidays = new[] { "03-04" } };
            // The padded "03-04" is not recognised, so Monday stays a working day.
            Assert.Equal(new DateTime(2024, 3, 4), padded.GetNextWorkDay(Friday));
        }

        [Fact]
        public void GetMonthWorkDayCountsWorkingDaysEitherWay()
        {
            WorkDay workDay = new WorkDay(new[] { "3-5" }, new[] { DayOfWeek.Saturday, DayOfWeek.Sunday });
            // From Friday, +3 counts Monday 4, skips the holiday on Tuesday 5, then counts
            // Wednesday 6 and Thursday 7.
            Assert.Equal(new DateTime(2024, 3, 7), workDay.GetMonthWorkDay(Friday, 3));
            // -2 counts back to Thursday 29 and Wednesday 28 February, crossing into the previous
            // month.
            Assert.Equal(new DateTime(2024, 2, 28), workDay.GetMonthWorkDay(Friday, -2));
            DateTime saturday = new DateTime(2024, 3, 2);
            // A count of zero returns the start date unchanged, even when it is a rest day.
            Assert.Equal(saturday, workDay.GetMonthWorkDay(saturday, 0));
        }

        [Fact]
        public void GetMonthWorkLastDayCountsFromTheMonthsLastDay()
        {
            // Counting starts at the month's last day: -1 from Sunday 31 March skips Saturday and
            // lands on Friday 29.
            WorkDay workDay = new WorkDay();
            // 2024-03-31 is a Sunday.
            Assert.Equal(new DateTime(2024, 3, 29), workDay.GetMonthWorkLastDay(2024, 3, -1));
            // +2 goes past the month end to Monday 1 April, then Tuesday 2 April.
            Assert.Equal(new DateTime(2024, 4, 2), workDay.GetMonthWorkLastDay(2024, 3, 2));
        }

        [Fact]
        public void OwnRestDaysReplaceTheWeekend()
        {
            WorkDay fridaysOff = new WorkDay(new string[0], new[] { DayOfWeek.Friday });
            // Friday is now the only rest day, so from Thursday 29 February the next working day
            // skips Friday and is Saturday.
            Assert.Equal(new DateTime(2024, 3, 2), fridaysOff.GetNextWorkDay(new DateTime(2024, 2, 29)));
        }
    }
}
