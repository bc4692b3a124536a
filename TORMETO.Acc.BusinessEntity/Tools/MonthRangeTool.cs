/*
 * Looks up and builds the monthly ranges of a fiscal period for a list of BEMonthRange or a
 * subtype of it. Lookups by date or by month use List.Find, so they return the first match in list
 * order. Lookups by period keep the overlapping ranges and sort them by OrderNumber. The half-year
 * and quarter helpers filter by mode and pass the matches to GetPeriod. GetInitialMonthRanges
 * creates a fresh set of calendar-month ranges, and GetPastMonthRangeList merges the ranges of
 * several past terms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>会計期間の月範囲（月度）を扱う補助機能です。当期の BEMonthRange と過年度の BEPastMonthRange の両方に使えます。</summary>
    public static class MonthRangeTool
    {
        #region メソッド

        /// <summary>日付を含む月範囲の月を返します。含む月範囲がなければ 0 です。</summary>
        public static int GetContainMonth<T>(List<T> monthRanges, IntDate date) where T : BEMonthRange
        {
            T monthRange = GetContainMonthRangeObject(monthRanges, date);
            // The 0 result stands for "not found", so it cannot be told apart from a range whose
            // Month is 0.
            return monthRange == null ? 0 : monthRange.Month;
        }

        /// <summary>日付を含む月範囲を返します。なければ null です。</summary>
        public static T GetContainMonthRangeObject<T>(List<T> monthRanges, IntDate date) where T : BEMonthRange
        {
            // Both ends are inclusive. If ranges overlap, the first one in list order wins.
            return monthRanges.Find(monthRange => monthRange.FromDate <= date && date <= monthRange.ToDate);
        }

        /// <summary>期間と重なる月範囲を順番どおりに返します。</summary>
        public static List<T> GetContainMonthRangeList<T>(List<T> monthRanges, PeriodDate period) where T : BEMonthRange
        {
            // Overlap test with inclusive ends: a range matches if it starts on or before the
            // period end and ends on or after the period start. So a period that covers only a few
            // days inside a month still returns that whole month's range.
            return monthRanges.Where(monthRange => monthRange.FromDate <= period.DateTo && period.DateFrom <= monthRange.ToDate)
                              .OrderBy(monthRange => monthRange.OrderNumber).ToList();
        }

        /// <summary>指定の月の月範囲を返します。なければ null です。</summary>
        public static T GetMonthRangeObject<T>(List<T> monthRanges, int month) where T : BEMonthRange
        {
            return monthRanges.Find(monthRange => monthRange.Month == month);
        }

        /// <summary>指定の月の期間を返します。</summary>
        public static PeriodDate GetContainPeriod<T>(List<T> monthRanges, int month) where T : BEMonthRange
        {
            T monthRange = GetMonthRangeObject(monthRanges, month);
            // An unknown month throws an argument-out-of-range exception. The date lookups, by
            // contrast, return null or 0.
            if (monthRange == null) throw AccExceptionFactory.CreateArgumentOutOfRangeException("month");
            return new PeriodDate { DateFrom = monthRange.FromDate, DateTo = monthRange.ToDate };
        }

        /// <summary>上期または下期の期間（最初の月の開始日から最後の月の終了日まで）を返します。</summary>
        public static PeriodDate GetHalfPeriod<T>(List<T> monthRanges, HalfMode halfMode) where T : BEMonthRange
        {
            // If no range has this half mode, GetPeriod returns a default PeriodDate.
            return GetPeriod(monthRanges.Where(monthRange => monthRange.HalfMode == halfMode));
        }

        /// <summary>四半期の期間（最初の月の開始日から最後の月の終了日まで）を返します。</summary>
        public static PeriodDate GetQuarterPeriod<T>(List<T> monthRanges, QuarterMode quarterMode) where T : BEMonthRange
        {
            return GetPeriod(monthRanges.Where(monthRange => monthRange.QuarterMode == quarterMode));
        }

        /// <summary>
        /// 期首日から期末日までを暦月で区切った初期の月範囲を作ります。前半 6 か月が上期、3 か月ごとに四半期です。
        /// </summary>
        public static List<BEMonthRange> GetInitialMonthRanges(IntDate startDate, IntDate endDate)
        {
            var result = new List<BEMonthRange>();
            // The dates are cast to DateTime so that month ends can be found with calendar
            // arithmetic. Each pass of the loop makes one range.
            DateTime from = (DateTime)startDate;
            DateTime end = (DateTime)endDate;
            while (from <= end)
            {
                // Finds the last day of from's month: go to the 1st, add one month, then subtract
                // one day. For example, February in a leap year gives the 29th.
                DateTime monthEnd = new DateTime(from.Year, from.Month, 1).AddMonths(1).AddDays(-1);
                // The last range is clipped to endDate, so a period that ends mid-month gets a
                // short final month. In the same way, the first range starts on startDate rather
                // than on the 1st.
                DateTime to = monthEnd < end ? monthEnd : end;
                // index is zero-based, so index 6 (the seventh month) is the first month of the
                // second half. The quarter is index / 3, capped at 3 and added to
                // QuarterMode.First, so a thirteenth or later month keeps QuarterMode.First plus
                // 3.
                int index = result.Count;
                result.Add(new BEMonthRange
                {
                    Year = from.Year,
                    Month = from.Month,
                    OrderNumber = index + 1,
                    FromDate = (IntDate)from,
                    ToDate = (IntDate)to,
                    State = true,
                    HalfMode = index < 6 ? HalfMode.FirstHalf : HalfMode.SecondHalf,
                    QuarterMode = (QuarterMode)(Math.Min(index / 3, 3) + (int)QuarterMode.First),
                });
                // The next range starts the day after the current one ends. Once to reaches end,
                // the loop stops. A startDate later than endDate gives an empty list.
                from = to.AddDays(1);
            }
            return result;
        }

        /// <summary>過年度会計期間の月範囲から、期間と重なるものを古い順に集めます。</summary>
        public static List<BEPastMonthRange> GetPastMonthRangeList(List<BEPastCompTerm> pastCompTerms, IntDate dateFrom, IntDate dateTo)
        {
            var period = new PeriodDate { DateFrom = dateFrom, DateTo = dateTo };
            // The overlapping ranges of each term are collected, each term's part already sorted
            // by OrderNumber. The combined list is then sorted by start date so that ranges from
            // different terms appear in date order.
            return pastCompTerms.SelectMany(term => GetContainMonthRangeList(term.PastMonthRangeList, period))
                                .OrderBy(monthRange => monthRange.FromDate).ToList();
        }

        /// <summary>
        /// Sorts by OrderNumber, not by date, so the period runs from the start of the
        /// lowest-numbered range to the end of the highest-numbered one. An empty input gives a
        /// PeriodDate whose dates are left at their defaults.
        /// </summary>
        private static PeriodDate GetPeriod<T>(IEnumerable<T> monthRanges) where T : BEMonthRange
        {
            var list = monthRanges.OrderBy(monthRange => monthRange.OrderNumber).ToList();
            if (list.Count == 0) return new PeriodDate();
            return new PeriodDate { DateFrom = list.First().FromDate, DateTo = list.Last().ToDate };
        }

        #endregion
    }
}
