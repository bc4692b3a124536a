/*
 * Finds the next date a reserved journal is due. It starts on the day after the last registration,
 * or on the reserve date if nothing has been registered yet, and steps forward one day at a time,
 * testing each day with IsScheduledDate against the reservation's type, months, weeks, weekdays
 * and day of month. MovingDate reservations skip the search.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ReserveTool の補助機能です。</summary>
    public static class ReserveTool
    {
        #region メソッド

        /// <summary>
        /// 予約伝票の次回予定日を返します。前回登録日の翌日（未登録なら予約日）から、予約種別の条件に合う最初の日です。
        /// １回は予約日、毎日はその日、毎週は予約曜日、毎月は予約月のうち予約日にち（月の日数を超える日にちは月末）
        /// または予約週・予約曜日に当たる日です。２年先までに当たる日がなければ空の日付を返します。
        /// </summary>
        public static IntDate GetNextScheduledDate(BEReserve reserve)
        {
            if (reserve.Type == ReserveJournalType.MovingDate)
            {
                return reserve.ReserveDate;
            }
            IntDate date = reserve.LastRegistDate == IntDate.Empty ? reserve.ReserveDate : reserve.LastRegistDate.AddDays(1);
            // The search window runs two years from the starting day, with the limit included. A
            // pattern that never matches ends with IntDate.Empty after about 730 checks.
            for (IntDate limit = date.AddYears(2); date <= limit; date = date.AddDays(1))
            {
                if (IsScheduledDate(reserve, date))
                {
                    return date;
                }
            }
            return IntDate.Empty;
        }

        /// <summary>日付が予約種別・予約月・予約週・予約曜日・予約日にちの条件に合うかどうかを返します。</summary>
        private static bool IsScheduledDate(BEReserve reserve, IntDate date)
        {
            // DayOfWeek.Sunday is 0, so Sunday becomes bit 1, Monday bit 2 and so on.
            // DayOfWeekFlags must use this bit layout.
            DayOfWeekFlags dayOfWeek = (DayOfWeekFlags)(1 << (int)((DateTime)date).DayOfWeek);
            switch (reserve.Type)
            {
                case ReserveJournalType.Daily:
                    return true;
                case ReserveJournalType.Weekly:
                    return (reserve.DayOfWeek & dayOfWeek) != 0;
                case ReserveJournalType.Monthly:
                    // January is bit 0 of the month flags, December bit 11.
                    if ((reserve.Month & (MonthFlags)(1 << (date.Month - 1))) == 0)
                    {
                        return false;
                    }
                    int daysInMonth = DateTime.DaysInMonth(date.Year, date.Month);
                    if (reserve.Day != Days.None)
                    {
                        // A day past the end of the month is clamped. For example, day 31 in a
                        // 30-day month matches the 30th.
                        return date.Day == Math.Min((int)reserve.Day, daysInMonth);
                    }
                    // The week index is (day - 1) / 7: days 1–7 are bit 0, days 8–14 bit 1, and so
                    // on up to days 29–31 at bit 4.
                    WeekIndexFlags weekIndex = (WeekIndexFlags)(1 << ((date.Day - 1) / 7));
                    // Any day in the last seven days of the month also counts as Last. In a 30-day
                    // month that is days 24–30, so day 24 is both the fourth week (bit 3) and
                    // Last.
                    if (date.Day + 7 > daysInMonth)
                    {
                        weekIndex |= WeekIndexFlags.Last;
                    }
                    return (reserve.WeekIndex & weekIndex) != 0 && (reserve.DayOfWeek & dayOfWeek) != 0;
                default:
                    // Any other type never matches, so the search runs the whole window and
                    // returns IntDate.Empty.
                    return false;
            }
        }

        #endregion
    }
}
