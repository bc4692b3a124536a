/*
 * Derives the comparison period for each current period, in a monthly or a quarterly variant. For
 * each current period it finds the active month ranges overlapping it, then picks the active past
 * month ranges that match. Monthly mode matches them by month; quarterly mode matches them by
 * quarter mode and by the months of the whole calculation term. The matched entries with the
 * lowest and highest OrderNumber become DateFrom and DateTo of one output PeriodDate. When
 * requiresAddBlankInterval is true, unmatched periods yield an empty PeriodDate, so the output
 * stays index-aligned with the input.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 対象期間内の比較期間を生成するクラス
    /// </summary>
    internal static class PrevIntervalListCreator
    {
        /// <summary>
        /// 月次比較期間を生成します。
        /// </summary>
        /// <param name="currentIntervalList"></param>
        /// <param name="monthRangeList"></param>
        /// <param name="prevMonthRangeList"></param>
        /// <param name="requiresAddBlankInterval"></param>
        /// <returns></returns>
        public static List<PeriodDate> ExecuteMonthly(
            List<PeriodDate> currentIntervalList,
            List<BEMonthRange> monthRangeList,
            List<BEPastMonthRange> prevMonthRangeList,
            bool requiresAddBlankInterval = false
        )
        {
            var prevIntervalList = new List<PeriodDate>();

            // ForEach walks the current periods in order, so the output keeps the input order.
            currentIntervalList.ForEach(currentPeriodDate =>
            {
                // 対象月日から対象期間を特定
                var periodContainsMonthRangeList = GetPeriodContainsMonthRangeList(monthRangeList, currentPeriodDate);

                // 対象期間に適合する過去月次
                var monthContainsPastMonthRangeList
                    = GetMonthContainsPastMonthRangeList(prevMonthRangeList, periodContainsMonthRangeList);

                // No past range matched, either because no active month range overlaps this period
                // or because no active past range shares a month with one.
                if (monthContainsPastMonthRangeList.Count > 0)
                {
                    // 比較期間の開始と終了
                    var pastMonthRange = GetMinPastMonthRange(monthContainsPastMonthRangeList);
                    // Start and end are picked by OrderNumber, not by Year/Month; if several
                    // entries share the extreme OrderNumber, the first in list order wins.
                    var newPastMonthRange = GetMaxPastMonthRange(monthContainsPastMonthRangeList);

                    prevIntervalList.Add(new PeriodDate()
                    {
                        DateFrom = GetYearMonthIntDate(pastMonthRange),
                        DateTo = GetYearMonthIntDate(newPastMonthRange)
                    });
                }
                else
                {
                    // With the flag false, the period is dropped and the output can be shorter
                    // than currentIntervalList.
                    if (requiresAddBlankInterval)
                    {
                        prevIntervalList.Add(new PeriodDate());
                    }
                }
            });

            return prevIntervalList;
        }

        /// <summary>
        /// 指定された月日を含む月日リストを取得する
        /// </summary>
        /// <param name="monthRangeList">月日リスト</param>
        /// <param name="periodDate">指定月日</param>
        /// <returns></returns>
        private static List<BEMonthRange> GetPeriodContainsMonthRangeList(
            List<BEMonthRange> monthRangeList,
            PeriodDate periodDate
        )
        {
            // The overlap test is inclusive: a range is kept unless it ends before DateFrom or
            // starts after DateTo, so a range ending exactly on DateFrom still counts.
            return monthRangeList.FindAll(monthRange =>
            {
                // 無効状態は除外
                if (!monthRange.State)
                {
                    return false;
                }

                // 対象期間に含まれないものも除外
                if (monthRange.ToDate < periodDate.DateFrom || monthRange.FromDate > periodDate.DateTo)
                {
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// 月日に含まれる過去月日リストを取得する
        /// </summary>
        /// <param name="pastMonthRangeList"></param>
        /// <param name="monthRangeList"></param>
        /// <returns></returns>
        private static List<BEPastMonthRange> GetMonthContainsPastMonthRangeList(
            List<BEPastMonthRange> pastMonthRangeList,
            List<BEMonthRange> monthRangeList
        )
        {
            return pastMonthRangeList.FindAll(pastMonthRange =>
            {
                // 無効状態は除外
                if (!pastMonthRange.State)
                {
                    return false;
                }

                // Only Month is compared, not Year, so a past range for month 4 matches any active
                // overlapping range whose Month is 4.
                return monthRangeList.Exists(
                    monthRange => monthRange.Month == pastMonthRange.Month
                );
            });
        }

        /// <summary>
        /// 四半期比較期間を生成します。
        /// </summary>
        /// <param name="currentIntervalList"></param>
        /// <param name="monthRangeList"></param>
        /// <param name="prevMonthRangeList"></param>
        /// <param name="requiresAddBlankInterval"></param>
        /// <returns></returns>
        public static List<PeriodDate> ExexuteQuarter(
            List<PeriodDate> currentIntervalList, 
            List<BEMonthRange> monthRangeList, 
            List<BEPastMonthRange> prevMonthRangeList, 
            bool requiresAddBlankInterval = false
        )
        {
            var prevIntervalList = new List<PeriodDate>();
            // Months are gathered from every current period, so each period's quarter match uses
            // the months of the whole term, narrowed only by that period's quarter mode.
            var calculationTermMonths = GetCalculationTermContainMonths(currentIntervalList, monthRangeList);

            currentIntervalList.ForEach(currentPeriodDate =>
            {
                // This check must come first because GetPeriodContainQuarterMode reads QuarterMode
                // from the Find result, which would be null for a period with no active
                // overlapping range.
                if (GetPeriodContainsMonthRangeList(monthRangeList, currentPeriodDate).Count == 0)
                {
                    if (requiresAddBlankInterval)
                    {
                        prevIntervalList.Add(new PeriodDate());
                    }
                    // Returning from the lambda only skips to the next period.
                    return;
                }

                // A past range qualifies when it is active, its quarter mode equals this period's
                // mode, and its Month is one of the term months.
                var pastMonthRangeList = GetQuarterModeContainPastMonthRangeList(
                    prevMonthRangeList, 
                    new QuarterInfo(
                        mode: GetPeriodContainQuarterMode(monthRangeList, currentPeriodDate), 
                        months: calculationTermMonths
                    )
                );

                if (pastMonthRangeList.Count > 0)
                {
                    // 比較期間の開始と終了
                    var pastMonthRange = GetMinPastMonthRange(pastMonthRangeList);
                    var newPastMonthRange = GetMaxPastMonthRange(pastMonthRangeList);

                    prevIntervalList.Add(new PeriodDate()
                    {
                        DateFrom = GetYearMonthIntDate(pastMonthRange),
                        DateTo = GetYearMonthIntDate(newPastMonthRange)
                    });
                }
                else
                {
                    if (requiresAddBlankInterval)
                    {
                        prevIntervalList.Add(new PeriodDate());
                    }
                }
            });

            return prevIntervalList;
        }

        /// <summary>
        /// 対象月日リストに含まれる月日を取得する
        /// </summary>
        /// <param name="currentIntervalList"></param>
        /// <param name="monthRangeList"></param>
        /// <returns></returns>
        private static IEnumerable<int> GetCalculationTermContainMonths(
            List<PeriodDate> currentIntervalList,
            List<BEMonthRange> monthRangeList
        )
        {
            // SelectMany is lazy, so the overlap search reruns each time a QuarterInfo is
            // constructed, once per current period that has an overlapping range; the same month
            // may appear more than once.
            return currentIntervalList.SelectMany(periodDate =>
            {
                return GetPeriodContainsMonthRangeList(monthRangeList, periodDate).Select(
                    monthRange => monthRange.Month
                );
            });
        }

        /// <summary>
        /// 指定された月日を含む四半期モードを取得する
        /// </summary>
        /// <param name="monthRangeList"></param>
        /// <param name="periodDate"></param>
        /// <returns></returns>
        private static QuarterMode GetPeriodContainQuarterMode(
            List<BEMonthRange> monthRangeList, 
            PeriodDate periodDate
        )
        {
            // Find returns the first active overlapping range, so a period spanning several ranges
            // takes its quarter mode from the earliest in list order.
            return monthRangeList.Find(monthRange =>
            {
                // 無効状態は除外
                if (!monthRange.State)
                {
                    return false;
                }

                // 対象期間に含まれないものも除外
                if (monthRange.ToDate < periodDate.DateFrom || monthRange.FromDate > periodDate.DateTo)
                {
                    return false;
                }

                return true;
            }).QuarterMode;
        }

        /// <summary>
        /// 四半期モードに含まれる月日リストを取得する
        /// </summary>
        /// <param name="pastMonthRangeList"></param>
        /// <param name="quarterInfo"></param>
        /// <returns></returns>
        private static List<BEPastMonthRange> GetQuarterModeContainPastMonthRangeList(
            List<BEPastMonthRange> pastMonthRangeList,
            QuarterInfo quarterInfo
        )
        {
            return pastMonthRangeList.FindAll(pastMonthRange =>
            {
                // 無効状態は除外
                return pastMonthRange.State ? quarterInfo.Match(pastMonthRange) : false;
            });
        }

        /// <summary>
        /// 指定月日リストに含まれる月日データの最小値を取得する
        /// </summary>
        /// <param name="pastMonthRangeList"></param>
        /// <returns></returns>
        private static BEPastMonthRange GetMinPastMonthRange(List<BEPastMonthRange> pastMonthRangeList)
        {
            // Callers only reach this after checking that the list is non-empty, so Min has
            // elements to compare.
            var minOrderNum = pastMonthRangeList.Min(pastMonthRange => pastMonthRange.OrderNumber);

            return pastMonthRangeList.Find(pastMonthRange => pastMonthRange.OrderNumber == minOrderNum);
        }

        /// <summary>
        /// 指定月日リストに含まれる月日データの最大値を取得する
        /// </summary>
        /// <param name="pastMonthRangeList"></param>
        /// <returns></returns>
        private static BEPastMonthRange GetMaxPastMonthRange(List<BEPastMonthRange> pastMonthRangeList)
        {
            var maxOrderNum = pastMonthRangeList.Max(pastMonthRange => pastMonthRange.OrderNumber);

            return pastMonthRangeList.Find(pastMonthRange => pastMonthRange.OrderNumber == maxOrderNum);
        }

        /// <summary>
        /// 過去月日データの年月を日付値として取得する
        /// </summary>
        /// <param name="pastMonthRange"></param>
        /// <returns></returns>
        private static IntDate GetYearMonthIntDate(BEPastMonthRange pastMonthRange)
        {
            // Year and month are packed as yyyymm00 with the day digits left at zero; for example,
            // year Y and month 7 give Y×10000 + 700.
            return (IntDate)(pastMonthRange.Year * 10000 + pastMonthRange.Month * 100);
        }

        /// <summary>
        /// 四半期計算情報を保持するプライベートクラス
        /// </summary>
        private class QuarterInfo
        {
            /// <summary>
            /// 四半期モード
            /// </summary>
            private QuarterMode Mode { get; }

            /// <summary>
            /// 月
            /// </summary>
            private HashSet<int> Months { get; }

            /// <summary>
            /// 値を指定してクラスのインスタンスを初期化します。
            /// </summary>
            /// <param name="mode"></param>
            /// <param name="months"></param>
            public QuarterInfo(QuarterMode mode, IEnumerable<int> months)
            {
                Mode = mode;
                // The HashSet removes duplicate months from the term and gives constant-time
                // lookups in ContainsMonth.
                Months = new HashSet<int>(months);
            }

            /// <summary>
            /// 月次情報を保持した過去月次情報がマッチするかを判定します。
            /// </summary>
            /// <param name="pastMonthRange"></param>
            /// <returns></returns>
            public bool Match(BEPastMonthRange pastMonthRange)
            {
                // モードが一致しなければマッチしない
                if (!EqualsMode(pastMonthRange.QuarterMode))
                {
                    // The quarter mode check runs before the month check, so a past range with a
                    // different mode is rejected even if its month is in the term.
                    return false;
                }

                // 対象の月が含まれないならマッチしない
                if (!ContainsMonth(pastMonthRange.Month))
                {
                    // A month outside the term's months is rejected even when the quarter mode
                    // matches.
                    return false;
                }

                return true;
            }

            /// <summary>
            /// モードが一致するかを判定します。
            /// </summary>
            /// <param name="mode"></param>
            /// <returns></returns>
            private bool EqualsMode(QuarterMode mode)
            {
                return Mode == mode;
            }

            /// <summary>
            /// 対象の月を保持しているかを判定します。
            /// </summary>
            /// <param name="month"></param>
            /// <returns></returns>
            private bool ContainsMonth(int month)
            {
                return Months.Contains(month);
            }
        }
    }
}
