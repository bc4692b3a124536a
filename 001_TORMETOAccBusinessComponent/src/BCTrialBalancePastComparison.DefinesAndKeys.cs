/*
 * Holds the constants, the calculation-type enum and the per-department (Bu) calculator used for
 * past-comparison trial balance rows, plus a lookup key and two comparers for it. The Bu
 * calculator prunes department entries whose money is zero in every requested year column, unless
 * the zero-yen option is set. It keeps an entry under a calculated row when a Kmk row that feeds
 * that row still has nonzero money for the same department. SetRatio then fills composition ratios
 * and year-to-year comparisons, first for each row on an axis and then for each of its department
 * entries against the row total. ZanCalcKey instances compare either on Kmk, Bu and column or on
 * Kmk and column alone, depending on which comparer a collection is given.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 比較財務諸表に関する業務を行うクラスです。
    /// </summary>
    public partial class BCTrialBalancePastComparison : ContextBoundObject
    {

        #region " 定数群 "

        static class Define
        {
            public static class Number
            {
                /// <summary>UseErrorCode.Codeの長さです。</summary>
                public const int UseErrorCodeLength = 8;
            }
        }
        #endregion

        /// <summary>
        /// Chooses between the normal calculation and the per-department (Bu) calculation.
        /// </summary>
        private enum TrialBalancePastComparisonCalculateType { Normal, Bu }

        #region " 計算クラス "

        #region 部門別
        private partial class CalculateManagerBu : CalculateManager
        {

            private void RemovePastComparisonBu(BCTrialBalancePastComparisonMethodContext methodContext
                    , List<BETrialBalanceAxis> axisList, List<BETrialBalancePastComparison> pastComparisonList)
            {
                // With the zero-yen option set, no department entry is removed.
                if (methodContext.Condition.OtherCondition.Is0Yen)
                {
                    return;
                }

                pastComparisonList.ForEach(pastComparison =>
                {
                    // Rows without a department breakdown have nothing to prune.
                    if (pastComparison.BuList == null)
                    {
                        return;
                    }
                    // Stays null for rows that are not Calc rows, so only the entry's own money
                    // decides whether it is removed.
                    List<BETrialBalancePastComparison> targetPastComparisonList = null;

                    // For a calculated row, collect the Kmk rows it is built from so their
                    // department money can keep its entries alive.
                    if (pastComparison.DisplayItemType == DisplayItemType.Calc)
                    {
                        BETrialBalanceAxis axis = this.FindAxisCalculationRow(axisList, pastComparison, methodContext.CollationType);
                        // Candidates are the Kmk entries in KmkList whose Id appears as a Kmk row
                        // in the same list.
                        List<BEKmk> calKmkList = methodContext.KmkList.FindAll(kmk =>
                        {
                            return pastComparisonList.Exists(targetPastComparison =>
                            {
                                return targetPastComparison.DisplayItemType == DisplayItemType.Kmk && targetPastComparison.KmkId == kmk.Id;
                            });
                        });

                        // The candidates and the row's axis go to FindKmkConsiderCalcWay, and its
                        // result selects the contributing Kmk rows.
                        List<BEKmk> targetKmkList = this.FindKmkConsiderCalcWay(calKmkList, axis, axisList);

                        targetPastComparisonList = pastComparisonList.FindAll(targetPastComparison =>
                        {
                            return targetPastComparison.DisplayItemType == DisplayItemType.Kmk
                                    && targetKmkList.Exists(beKmk => beKmk.Id == targetPastComparison.KmkId);
                        });
                    }

                    pastComparison.BuList.RemoveAll(pastComparisonBu =>
                    {
                        return RemovesTrialBalancePastComparisonBu(pastComparisonBu, targetPastComparisonList, methodContext.YearColumnTypeList);
                    });
                });
            }

            private bool RemovesTrialBalancePastComparisonBu(BETrialBalancePastComparisonBu pastComparisonBu
                    , List<BETrialBalancePastComparison> targetKmkPastComparisonList, List<YearColumnType> yearColumnTypeList)
            {

                // An entry is kept when any contributing Kmk row has a department entry with the
                // same Id and nonzero money, even if this entry's own money is zero.
                if (targetKmkPastComparisonList != null && targetKmkPastComparisonList.Exists
                    (kmkPastComparison => kmkPastComparison.BuList != null && kmkPastComparison.BuList.Exists(buItem => buItem.Id == pastComparisonBu.Id && this.ExistsPastComparisonBuMoney(buItem, yearColumnTypeList))))
                {
                    return false;
                }

                // An entry with no item dictionary, or an empty one, is always removed.
                if (pastComparisonBu.ItemDictionary == null || pastComparisonBu.ItemDictionary.Count == 0)
                {
                    return true;
                }

                return !this.ExistsPastComparisonBuMoney(pastComparisonBu, yearColumnTypeList);
            }

            /// <summary>
            /// Matches an axis by LayoutId, OrderNumber and InsertPositionKmkCode, comparing the
            /// code under the given collation; List.Find yields null when no axis matches.
            /// </summary>
            private BETrialBalanceAxis FindAxisCalculationRow(List<BETrialBalanceAxis> axisList, BETrialBalancePastComparison calcRow, DatabaseCollationType collationType)
            {
                return axisList.Find(delegate (BETrialBalanceAxis beAxis)
                {
                    return beAxis.LayoutId == calcRow.LayoutId
                            && beAxis.OrderNumber == calcRow.OrderNumber
                            && StringTool.Equals(beAxis.InsertPositionKmkCode, calcRow.InsertPositionKmkCode, collationType);
                });
            }

            /// <summary>
            /// True when any requested year column holds nonzero money; a null entry or an empty
            /// column list gives false.
            /// </summary>
            protected bool ExistsPastComparisonBuMoney(BETrialBalancePastComparisonBu pastComparisonBu, List<YearColumnType> yearColumnTypeList)
            {
                if (pastComparisonBu == null)
                {
                    return false;
                }

                return yearColumnTypeList.Exists(yearColumnType =>
                {
                    return base.GetItemMoney(pastComparisonBu.ItemDictionary, yearColumnType) != decimal.Zero;
                });
            }

            protected override void SetRatio(BCTrialBalancePastComparisonMethodContext methodContext
                    , List<BETrialBalanceAxis> axisList, List<BETrialBalancePastComparison> pastComparisonList)
            {
                pastComparisonList.ForEach(pastComparison =>
                {
                    // Rows with no matching axis keep their ratios and comparisons untouched.
                    if (this.FindAxis(axisList, pastComparison) == null)
                    {
                        return;
                    }

                    methodContext.YearColumnTypeList.ForEach(yearColumnType =>
                    {
                        BETrialBalancePastComparisonItem pastComparisonItem = null;
                        pastComparison.ItemDictionary.TryGetValue(yearColumnType, out pastComparisonItem);

                        // Difference columns and zero totals get a ratio of 0; any other row total
                        // is its own base of 100.
                        if (this.IsDifference(yearColumnType) || pastComparisonItem.Money == decimal.Zero)
                        {
                            pastComparisonItem.CompositionRatio = decimal.Zero;
                        }
                        else
                        {
                            pastComparisonItem.CompositionRatio = 100;
                        }

                        pastComparisonItem.YearToYearComparison = base.CalcYearToYearComparison(pastComparison.ItemDictionary, yearColumnType, methodContext.Condition.OtherCondition.Is5Periods);

                        if (pastComparison.BuList == null)
                        {
                            return;
                        }
                        pastComparison.BuList.ForEach(buItem =>
                        {
                            BETrialBalancePastComparisonItem pastComparisonBuItem;

                            // A department entry missing this year column is skipped and keeps its
                            // previous values.
                            if (!buItem.ItemDictionary.TryGetValue(yearColumnType, out pastComparisonBuItem))
                            {
                                return;
                            }

                            // A zero row total would divide by zero, so the department ratio is
                            // set to 0 instead.
                            if (pastComparisonItem.Money == decimal.Zero)
                            {
                                pastComparisonBuItem.CompositionRatio = decimal.Zero;
                            }
                            else
                            {
                                // The department's share of the row total in percent, passed to
                                // Tool.RoundOff with 2; for example 250 of 1000 gives 250 * 100 /
                                // 1000 = 25.
                                pastComparisonBuItem.CompositionRatio = Tool.RoundOff(pastComparisonBuItem.Money * 100 / pastComparisonItem.Money, 2);
                            }

                            pastComparisonBuItem.YearToYearComparison = base.CalcYearToYearComparison(buItem.ItemDictionary, yearColumnType, methodContext.Condition.OtherCondition.Is5Periods);
                        });
                    });
                });

            }
        }

        /// <summary>
        /// Lookup key for balances by Kmk, department and year column; it has no equality of its
        /// own, so dictionaries and sets must be given one of the comparers below.
        /// </summary>
        private class ZanCalcKey
        {
            public int KmkId { get; set; }
            public int BuId { get; set; }
            public YearColumnType ColumnType { get; set; }
        }

        private class KmkBuZanCalcKeyComparer : IEqualityComparer<ZanCalcKey>
        {
            public bool Equals(ZanCalcKey x, ZanCalcKey y)
            {
                // Keys are equal only when all three fields match.
                return (x.KmkId == y.KmkId) && (x.BuId == y.BuId) && (x.ColumnType == y.ColumnType);
            }

            public int GetHashCode(ZanCalcKey obj)
            {
                // XOR keeps equal keys on equal hashes, but it also collides when fields swap
                // values: KmkId 3 with BuId 5 hashes like KmkId 5 with BuId 3, and Equals still
                // tells them apart.
                return obj.KmkId.GetHashCode() ^ obj.BuId.GetHashCode() ^ obj.ColumnType.GetHashCode();
            }
        }
        #endregion

        #region 部課入力時相手科目別
        /// <summary>
        /// Ignores BuId, so keys that differ only by department count as one entry.
        /// </summary>
        private class KmkZanCalcKeyComparer : IEqualityComparer<ZanCalcKey>
        {
            public bool Equals(ZanCalcKey x, ZanCalcKey y)
            {
                return (x.KmkId == y.KmkId) && (x.ColumnType == y.ColumnType);
            }

            public int GetHashCode(ZanCalcKey obj)
            {
                // Leaves out BuId as Equals does, so keys that Equals treats as the same always
                // hash the same.
                return obj.KmkId.GetHashCode() ^ obj.ColumnType.GetHashCode();
            }
        }

        /// <summary>
        /// 科目属性
        /// </summary>
        private enum KmkAttType
        {
            /// <summary>資産の部</summary>
            Asset,
            /// <summary>負債及び資本の部</summary>
            LiabilityAndEquity,
            /// <summary>その他の科目属性（資産の部・負債及び資本の部）</summary>
            Other
        }
        #endregion

        #endregion

    }
}
