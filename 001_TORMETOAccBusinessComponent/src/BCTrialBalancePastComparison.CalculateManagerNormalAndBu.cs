/*
 * Builds the rows of a comparative trial balance across year columns: it aggregates money per Kmk,
 * Bu or Bu group and year into keyed dictionaries, fills composition ratios and year-over-year
 * figures, removes or blanks rows, and splits the final rows into balance sheet, profit-and-loss
 * and change lists. CalculateManagerNormal and CalculateManagerBu override hooks of the shared
 * CalculateManager base. The Normal variant filters by one Bu or group, while the Bu variant
 * fetches everything and spreads it into one column per Bu or group. All of them read and write
 * through BCTrialBalancePastComparisonMethodContext, which carries the condition, year columns,
 * Kmk, Bu and group lists, and KmkBuZanCalcDictionary. FindZanCalc reads KmkBuZanCalcDictionary,
 * so SetZanCalc has to fill it before the per-Bu money is calculated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 比較財務諸表
    /// </summary>
    public partial class BCTrialBalancePastComparison : ContextBoundObject
    {
        /// <summary>
        /// 計算：通常
        /// </summary>
        private class CalculateManagerNormal : CalculateManager
        {
            /// <summary>
            /// 部門条件を作成する
            /// </summary>
            /// <param name="methodContext"></param>
            /// <returns></returns>
            protected override BuCondition CreateBuCondition(BCTrialBalancePastComparisonMethodContext methodContext)
            {
                // A missing Bu condition or a BuId of 0 returns a default BuCondition before
                // IsBuGroup is asked, so no Bu id, group flag or group is set.
                if (methodContext.Condition.BuCondition == null || methodContext.Condition.BuCondition.BuId == 0)
                {
                    return new BuCondition();
                }

                var buCondition = new BuCondition();

                buCondition.BuId = methodContext.Condition.BuCondition.BuId;
                // Here the group flag comes from the condition's own IsGroup value. The null case
                // was already handled above, so the false branch of IsBuGroup is not reached from
                // this call.
                buCondition.IsGroup = this.IsBuGroup(methodContext.Condition);
                // For a single Bu, or when no group list was loaded, the condition is returned
                // with BuGroup left unset.
                if (!buCondition.IsGroup || methodContext.BuGroupList == null)
                {
                    return buCondition;
                }

                // Find returns null when no group has this id, so BuGroup can still be null even
                // though IsGroup is true.
                buCondition.BuGroup = methodContext.BuGroupList.Find((BEBuGroup buGroup) => { return buGroup.Id == methodContext.Condition.BuCondition.BuId; });

                return buCondition;
            }

            /// <summary>
            /// 部門名が入力されているかどうか
            /// </summary>
            /// <param name="beCondition"></param>
            /// <returns></returns>
            protected override bool IsBuGroup(BEAccCondition beCondition)
            {
                // A null Bu condition counts as "not a group" rather than failing.
                if (beCondition.BuCondition == null)
                {
                    return false;
                }

                return beCondition.BuCondition.IsGroup;
            }

            /// <summary>
            /// 構成比・前年対比を設定する
            /// </summary>
            /// <param name="methodContext"></param>
            /// <param name="axisList"></param>
            /// <param name="pastComparisonList"></param>
            protected override void SetRatio(BCTrialBalancePastComparisonMethodContext methodContext, List<BETrialBalanceAxis> axisList, List<BETrialBalancePastComparison> pastComparisonList)
            {
                // Ratios are set in place on each item. A comparison row with no matching axis row
                // (see FindAxis) is left untouched.
                pastComparisonList.ForEach((BETrialBalancePastComparison pastComparison) =>
                {
                    var targetAxis = this.FindAxis(axisList, pastComparison);
                    if (targetAxis == null)
                    {
                        return;
                    }

                    // The denominator row is looked up once per row, using the axis's
                    // ComponentRatioDivId. It may be null, and CalcCompositionRatio then yields
                    // zero for every column.
                    var basePastComparison = this.FindPastComparisonAsDenominator(pastComparisonList, targetAxis.ComponentRatioDivId);

                    // Every year column is visited, difference columns included. A difference
                    // column gets a composition ratio of zero but still gets a year-over-year
                    // value.
                    methodContext.YearColumnTypeList.ForEach((YearColumnType yearColumnType) =>
                    {
                        BETrialBalancePastComparisonItem targetItem;
                        // TryGetValue leaves targetItem null for a column the row does not have,
                        // so that column is skipped.
                        pastComparison.ItemDictionary.TryGetValue(yearColumnType, out targetItem);
                        if (targetItem == null)
                        {
                            return;
                        }

                        targetItem.CompositionRatio = this.CalcCompositionRatio(targetItem, basePastComparison, yearColumnType);
                        // Is5Periods decides which oldest column has no predecessor and therefore
                        // gets zero.
                        targetItem.YearToYearComparison = this.CalcYearToYearComparison(pastComparison.ItemDictionary, yearColumnType, methodContext.Condition.OtherCondition.Is5Periods);
                    });
                });
            }

            /// <summary>
            /// 構成比の分母となるBETrialBalancePastComparisonを検索する
            /// </summary>
            /// <param name="pastComparisonList"></param>
            /// <param name="componentRatioDivId"></param>
            /// <returns></returns>
            private BETrialBalancePastComparison FindPastComparisonAsDenominator(List<BETrialBalancePastComparison> pastComparisonList, int componentRatioDivId)
            {
                // Find returns the first match or null. Only Calc rows with OrderNumber 0 qualify,
                // and the axis's ComponentRatioDivId is compared with their LayoutId.
                return pastComparisonList.Find((BETrialBalancePastComparison targetPastComparison) =>
                {
                    return targetPastComparison.DisplayItemType == DisplayItemType.Calc && targetPastComparison.LayoutId == componentRatioDivId && targetPastComparison.OrderNumber == 0;
                });
            }
        }

        /// <summary>
        /// 計算：部門別
        /// </summary>
        /// <remarks>
        /// 元がTrialBalancePastComparisonBuクラスなので、変数名は最終的な積み上げ金額列ではなく、選択された部・部門グループが1列になる状態で命名している。
        /// </remarks>
        private partial class CalculateManagerBu : CalculateManager
        {
            /// <summary>
            /// 残高を集計する
            /// </summary>
            /// <param name="methodContext"></param>
            protected override void SetZanCalc(BCTrialBalancePastComparisonMethodContext methodContext)
            {
                // The base aggregation runs first. Afterwards this variant also stores the
                // KmkBuTotal figures, which FindZanCalc reads when building per-Bu money.
                base.SetZanCalc(methodContext);
                methodContext.KmkBuZanCalcDictionary = this.GetZanCalc(methodContext, CalcWayForZanCalc.KmkBuTotal);
            }

            /// <summary>
            /// 部門条件を作成する
            /// </summary>
            /// <param name="methodContext"></param>
            /// <returns></returns>
            protected override BuCondition CreateBuCondition(BCTrialBalancePastComparisonMethodContext methodContext)
            {
                //部門単位で取得するので空の部門条件を指定する
                return new BuCondition();
            }

            /// <summary>
            /// 部門名が入力されているかどうか
            /// </summary>
            /// <param name="beCondition"></param>
            /// <returns></returns>
            protected override bool IsBuGroup(BEAccCondition beCondition)
            {
                // Unlike the Normal variant, group mode here depends only on the condition's
                // BuCalcType, not on the Bu condition's IsGroup flag.
                return beCondition.BuCalcType == BuCalcType.BuGroup;
            }

            /// <summary>
            /// 年度ごとの科目・部門別残高を算出する
            /// </summary>
            /// <param name="methodContext"></param>
            /// <returns></returns>
            protected override Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> CalcKmkBuMoneyByAccountPeriod(BCTrialBalancePastComparisonMethodContext methodContext)
            {
                // Key equality comes from KmkBuZanCalcKeyComparer. The group path's ContainsKey
                // check relies on it to find an entry created earlier from a separately
                // constructed key.
                var zanDictionary = new Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo>(new KmkBuZanCalcKeyComparer());

                //残高集計の際の年度を取得する
                methodContext.YearColumnTypeList.ForEach((YearColumnType yearColumnType) =>
                {
                    //年度差は集計しない
                    if (this.IsDifference(yearColumnType))
                    {
                        // Difference columns get no entries here. They are derived later from the
                        // plain year columns by AddDifferenceYearColumn.
                        return;
                    }

                    //科目で集計
                    methodContext.KmkList.ForEach((BEKmk beKmk) =>
                    {
                        // The mode is checked once per Kmk and column. The exception below is
                        // raised only if at least one non-difference column and one Kmk exist;
                        // with an empty KmkList an unsupported mode just returns an empty
                        // dictionary.
                        switch (methodContext.Condition.BuCalcType)
                        {
                            //部門単位
                            case BuCalcType.Normal:
                                // One entry per Bu that has data.
                                this.SetZanDictionaryByBu(methodContext, yearColumnType, beKmk.Id, zanDictionary);
                                break;

                            //部門グループ単位
                            case BuCalcType.BuGroup:
                                // One entry per group, summing its member Bu.
                                this.SetZanDictionaryByBuGroup(methodContext, yearColumnType, beKmk.Id, zanDictionary);
                                break;

                            //それ以外
                            default:
                                // Only Normal and BuGroup are supported by this variant.
                                throw new TormetoBCException("部門集計方法が不正です。");
                        }
                    });
                });

                // The result holds one entry for each column, Kmk and Bu (or group) combination
                // that had at least one balance.
                return zanDictionary;
            }

            /// <summary>
            /// 特定科目・部門単位で集計する
            /// </summary>
            /// <param name="methodContext"></param>
            /// <param name="yearColumnType"></param>
            /// <param name="kmkId"></param>
            /// <param name="zanDictionary"></param>
            private void SetZanDictionaryByBu(BCTrialBalancePastComparisonMethodContext methodContext, YearColumnType yearColumnType, int kmkId, Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> zanDictionary)
            {
                //部門で集計
                methodContext.BuList.ForEach((BEBu beBu) =>
                {
                    //残高を集計
                    var beZanCalc = this.FindZanCalc(methodContext.KmkBuZanCalcDictionary, yearColumnType, kmkId, beBu.Id);
                    // A Bu with no balance for this Kmk and column gets no key, so later lookups
                    // for it find nothing.
                    if (beZanCalc == null)
                    {
                        return;
                    }

                    //計算用に配置したdictionaryのkeyの作成
                    var zanCalcKey = new ZanCalcKey();
                    // The key is the Bu itself. Each Bu may appear only once in BuList, because
                    // Dictionary.Add throws ArgumentException on a repeated key.
                    zanCalcKey.BuId = beBu.Id;
                    zanCalcKey.ColumnType = yearColumnType;
                    zanCalcKey.KmkId = kmkId;

                    //結果用に配置したdictionaryにセットする
                    zanDictionary.Add(zanCalcKey, new BETrialBalanceAxisBaseReportMoneyInfo(methodContext.Condition.CalcType, this.CalcOccurMoney(beZanCalc), this.CalcTotalMoney(beZanCalc)));
                });
            }

            /// <summary>
            /// 特定科目・部門グループ単位で集計する
            /// </summary>
            /// <param name="methodContext"></param>
            /// <param name="yearColumnType"></param>
            /// <param name="kmkId"></param>
            /// <param name="zanDictionary"></param>
            private void SetZanDictionaryByBuGroup(BCTrialBalancePastComparisonMethodContext methodContext, YearColumnType yearColumnType, int kmkId, Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> zanDictionary)
            {
                //部門グループで集計
                methodContext.BuGroupList.ForEach((BEBuGroup beBuGroup) =>
                {
                    //所属部門で集計
                    beBuGroup.ExpandIdList.ForEach((int buId) =>
                    {
                        //残高を集計
                        var beZanCalc = this.FindZanCalc(methodContext.KmkBuZanCalcDictionary, yearColumnType, kmkId, buId);
                        // Member Bu without a balance add nothing. A group whose members all lack
                        // data gets no entry at all.
                        if (beZanCalc == null)
                        {
                            return;
                        }

                        //計算用に配置したdictionaryのkeyの作成
                        var zanCalcKey = new ZanCalcKey();
                        // The key carries the group id, not the member's id, so all members fold
                        // into one entry. For example, group 7 with ExpandIdList {3, 4} first
                        // creates key (column, Kmk, 7) from Bu 3, and Bu 4's amounts are then
                        // added to it.
                        zanCalcKey.BuId = beBuGroup.Id;
                        zanCalcKey.ColumnType = yearColumnType;
                        zanCalcKey.KmkId = kmkId;

                        //結果用に配置したdictionaryにセットする
                        if (zanDictionary.ContainsKey(zanCalcKey))
                        {
                            // A later member adds its occur and total money to the existing entry.
                            zanDictionary[zanCalcKey].AddMoney(this.CalcOccurMoney(beZanCalc), this.CalcTotalMoney(beZanCalc));
                        }
                        else
                        {
                            // The first member with data creates the entry with the condition's
                            // CalcType. A Bu listed in two groups counts toward both.
                            zanDictionary.Add(zanCalcKey, new BETrialBalanceAxisBaseReportMoneyInfo(methodContext.Condition.CalcType, this.CalcOccurMoney(beZanCalc), this.CalcTotalMoney(beZanCalc)));
                        }
                    });
                });
            }

            /// <summary>
            /// 科目・部門・年度ごとからの残高を取得する
            /// </summary>
            /// <param name="kmkBuZanCalcDictionary"></param>
            /// <param name="yearColumnType"></param>
            /// <param name="kmkId"></param>
            /// <param name="buId"></param>
            /// <returns></returns>
            private BEZanCalc FindZanCalc(Dictionary<YearColumnType, List<BEZanCalc>> kmkBuZanCalcDictionary, YearColumnType yearColumnType, int kmkId, int buId)
            {
                // Returns null when the column has no list at all, so callers treat it like "no
                // balance".
                List<BEZanCalc> beZanCalcList = null;
                if (kmkBuZanCalcDictionary.TryGetValue(yearColumnType, out beZanCalcList) == false)
                {
                    //何もしない
                    return null;
                }

                // This is a linear scan returning the first record with both the Kmk and the Bu
                // id, or null.
                return beZanCalcList.Find((BEZanCalc zanCalc) => { return zanCalc.KmkId == kmkId && zanCalc.BuId == buId; });
            }

            /// <summary>
            /// 科目行のBETrialBalancePastComparisonBuクラスのリストを作成する
            /// </summary>
            /// <param name="methodContext"></param>
            /// <param name="beAxis"></param>
            /// <param name="kmkBuZanDictionary"></param>
            /// <returns></returns>
            protected override List<BETrialBalancePastComparisonBu> CreateBuListForKmkRow(BCTrialBalancePastComparisonMethodContext methodContext, BETrialBalanceAxis beAxis, Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> kmkBuZanDictionary)
            {
                // Every id in the chosen list gets an entry, even if no money exists for it, so
                // every row has the same set of columns.
                var pastComparisonBuList = new List<BETrialBalancePastComparisonBu>();

                // In group mode the ids are group ids and BuGroupList must be loaded; otherwise
                // BuList must be. This matches the BuId stored in the ZanCalcKey entries.
                var idList = this.IsBuGroup(methodContext.Condition) ? methodContext.BuGroupList.Select((BEBuGroup buGroup) => { return buGroup.Id; }).ToList() : methodContext.BuList.Select((BEBu bu) => { return bu.Id; }).ToList();

                //buGroup.Idの場合はgroupで、bu.Idの場合はbuで処理される。
                idList.ForEach((int buId) =>
                {
                    //年度列になるItemを作成する
                    var yearColumndictionary = this.CreateNormalYearColumnItemDictionaryForKmkRow(methodContext.YearColumnTypeList, beAxis, kmkBuZanDictionary, buId);

                    //年度差項目を計算する
                    this.AddDifferenceYearColumn(yearColumndictionary, methodContext.YearColumnTypeList);

                    //BETrialBalancePastComparisonBuを作る
                    var pastComparisonBu = new BETrialBalancePastComparisonBu();
                    // Id holds a group id or a Bu id, depending on the mode chosen above.
                    pastComparisonBu.Id = buId;
                    // The dictionary already contains the derived difference columns, because
                    // AddDifferenceYearColumn ran on it first.
                    pastComparisonBu.ItemDictionary = yearColumndictionary;

                    //科目行のBETrialBalancePastComparisonBuリストにセットする
                    pastComparisonBuList.Add(pastComparisonBu);
                });

                // The list order follows BuGroupList or BuList.
                return pastComparisonBuList;
            }

            /// <summary>
            /// 計算行（差引 or 計算表）のBETrialBalancePastComparisonBuクラスのリストを作成する
            /// </summary>
            /// <param name="methodContext"></param>
            /// <param name="beAxis"></param>
            /// <param name="calcRowKmkList"></param>
            /// <param name="kmkBuZanDictionary"></param>
            /// <returns></returns>
            protected override List<BETrialBalancePastComparisonBu> CreateBuListForCalcRow(BCTrialBalancePastComparisonMethodContext methodContext, BETrialBalanceAxis beAxis, List<BEKmk> calcRowKmkList, Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> kmkBuZanDictionary)
            {
                // Same shape as the Kmk row version, but the year items are computed from the Kmk
                // list that makes up the calculation row.
                var pastComparisonBuList = new List<BETrialBalancePastComparisonBu>();
                var idList = this.IsBuGroup(methodContext.Condition) ? methodContext.BuGroupList.Select((BEBuGroup buGroup) => { return buGroup.Id; }).ToList() : methodContext.BuList.Select((BEBu bu) => { return bu.Id; }).ToList();

                // One entry per Bu or group id, in list order, whether or not any money exists.
                idList.ForEach((int buId) =>
                {
                    //年度列になるItemを作成する
                    var yearColumndictionary = this.CreateNormalYearColumnItemDictionaryForCalcRow(methodContext.YearColumnTypeList, beAxis, calcRowKmkList, kmkBuZanDictionary, buId);

                    //年度差項目を計算する
                    this.AddDifferenceYearColumn(yearColumndictionary, methodContext.YearColumnTypeList);

                    //BETrialBalancePastComparisonBuを作る
                    var pastComparisonBu = new BETrialBalancePastComparisonBu();
                    // As with Kmk rows, Id is a group id in group mode and a Bu id otherwise.
                    pastComparisonBu.Id = buId;
                    pastComparisonBu.ItemDictionary = yearColumndictionary;

                    //計算行のBETrialBalancePastComparisonBuリストにセットする
                    pastComparisonBuList.Add(pastComparisonBu);
                });

                // Returns the per-Bu list for this calculation row.
                return pastComparisonBuList;
            }

            /// <summary>
            /// 不要な比較財務諸表情報を削除する
            /// </summary>
            /// <param name="methodContext"></param>
            /// <param name="axisList"></param>
            /// <param name="pastComparisonList"></param>
            protected override void RemovePastComparison(BCTrialBalancePastComparisonMethodContext methodContext, List<BETrialBalanceAxis> axisList, List<BETrialBalancePastComparison> pastComparisonList)
            {
                // Row-level removal runs first, so the Bu-level pass only sees rows that survived
                // it.
                base.RemovePastComparison(methodContext, axisList, pastComparisonList);
                this.RemovePastComparisonBu(methodContext, axisList, pastComparisonList);
            }
        }

        /// <summary>
        /// 本計算
        /// </summary>
        private abstract partial class CalculateManager
        {
            /// <summary>
            /// 不要な科目行を削除する
            /// </summary>
            /// <param name="methodContext"></param>
            /// <param name="beAxis"></param>
            /// <param name="pastComparisonList"></param>
            /// <returns></returns>
            private bool RemovesKmkRow(BCTrialBalancePastComparisonMethodContext methodContext, BETrialBalanceAxis beAxis, List<BETrialBalancePastComparison> pastComparisonList)
            {
                //0円も表示するパターンの場合は削除しない
                if (methodContext.Condition.OtherCondition.Is0Yen)
                {
                    // When zero amounts are to be shown, no Kmk row is removed.
                    return false;
                }

                //科目のデータが存在する場合は削除しない
                if (pastComparisonList.Exists(new Predicate<BETrialBalancePastComparison>((pastComparison) => { return pastComparison.LayoutId == beAxis.LayoutId && pastComparison.KmkId == beAxis.Kmk.Id; })))
                {
                    // The row is kept if any comparison row has the same LayoutId and Kmk id.
                    // Otherwise true is returned and the caller removes it.
                    return false;
                }

                //科目のデータが無い場合は削除する
                return true;
            }

            /// <summary>
            /// 不要な計算行を削除する
            /// </summary>
            /// <param name="methodContext"></param>
            /// <param name="beAxis"></param>
            /// <param name="pastComparisonList"></param>
            /// <returns></returns>
            private bool RemovesCalcRow(BCTrialBalancePastComparisonMethodContext methodContext, BETrialBalanceAxis beAxis, List<BETrialBalancePastComparison> pastComparisonList)
            {
                //0円も表示するパターンの場合は削除しない
                if (methodContext.Condition.OtherCondition.Is0Yen)
                {
                    // When zero amounts are to be shown, no calculation row is removed either.
                    return false;
                }

                // A calculation row is matched by LayoutId, by InsertPositionKmkCode compared
                // under the database collation, and by OrderNumber.
                var beComparison = pastComparisonList.Find((pastComparison) => { return pastComparison.LayoutId == beAxis.LayoutId && StringTool.Equals(pastComparison.InsertPositionKmkCode, beAxis.InsertPositionKmkCode, methodContext.CollationType) && pastComparison.OrderNumber == beAxis.OrderNumber; });
                //計算行は科目とは異なり、中身の科目がない場合もある。データが存在しないことと科目データが無いことの両方を確認
                if ((beComparison != null) && (beComparison.ItemDictionary != null))
                {
                    //計算行のデータが存在し、項目データがある場合は削除しない
                    return false;
                }
                //科目のデータが無い場合は削除する
                return true;
            }

            /// <summary>
            /// 残り物の比較財務諸表情報を削除する
            /// </summary>
            /// <param name="axisList"></param>
            /// <param name="pastComparisonList"></param>
            /// <param name="collationType"></param>
            private void RemovePastComparisonList(List<BETrialBalanceAxis> axisList, List<BETrialBalancePastComparison> pastComparisonList, DatabaseCollationType collationType)
            {
                // Removes in place every comparison row that no axis row still accounts for.
                pastComparisonList.RemoveAll((BETrialBalancePastComparison pastComparison) =>
                {
                    return axisList.Exists((BETrialBalanceAxis axis) =>
                    {
                        // LayoutId and OrderNumber must always match. A Kmk axis is then matched
                        // by Kmk id, and any other axis by InsertPositionKmkCode under the given
                        // collation.
                        return (axis.LayoutId == pastComparison.LayoutId) && (axis.OrderNumber == pastComparison.OrderNumber) && ((axis.DisplayItemType == DisplayItemType.Kmk) ? pastComparison.KmkId == axis.Kmk.Id : StringTool.Equals(pastComparison.InsertPositionKmkCode, axis.InsertPositionKmkCode, collationType));
                    }) == false;
                });
            }

            /// <summary>
            /// 対象行を検索する
            /// </summary>
            /// <param name="axisList"></param>
            /// <param name="pastComparison"></param>
            /// <returns></returns>
            protected BETrialBalanceAxis FindAxis(List<BETrialBalanceAxis> axisList, BETrialBalancePastComparison pastComparison)
            {
                // Kmk rows are matched by LayoutId and Kmk id, Calc rows by LayoutId and
                // OrderNumber.
                switch (pastComparison.DisplayItemType)
                {
                    //普通行
                    case DisplayItemType.Kmk:
                        return axisList.Find((axis) => { return this.ExistsKmkAxis(axis, pastComparison); });

                    //計算行
                    case DisplayItemType.Calc:
                        return axisList.Find((axis) => { return this.ExistsCalculationAxis(axis, pastComparison); });

                    //普通・計算行の中だけに限る為通常実行不可
                    default:
                        // Any other display type gets null, which makes SetRatio skip the row.
                        return null;
                }
            }

            /// <summary>
            /// 対象の科目行が存在するかどうか
            /// </summary>
            /// <param name="axis"></param>
            /// <param name="pastComparison"></param>
            /// <returns></returns>
            private bool ExistsKmkAxis(BETrialBalanceAxis axis, BETrialBalancePastComparison pastComparison)
            {
                return (axis.DisplayItemType == DisplayItemType.Kmk) && (axis.LayoutId == pastComparison.LayoutId) && (axis.Kmk.Id == pastComparison.KmkId);
            }

            /// <summary>
            /// 対象の計算行が存在するかどうか
            /// </summary>
            /// <param name="axis"></param>
            /// <param name="pastComparison"></param>
            /// <returns></returns>
            private bool ExistsCalculationAxis(BETrialBalanceAxis axis, BETrialBalancePastComparison pastComparison)
            {
                return (axis.DisplayItemType == DisplayItemType.Calc) && (axis.LayoutId == pastComparison.LayoutId) && (axis.OrderNumber == pastComparison.OrderNumber);
            }

            /// <summary>
            /// 構成比を算出する
            /// </summary>
            /// <param name="targetItem"></param>
            /// <param name="basePastComparison"></param>
            /// <param name="yearColumnType"></param>
            /// <returns></returns>
            protected decimal CalcCompositionRatio(BETrialBalancePastComparisonItem targetItem, BETrialBalancePastComparison basePastComparison, YearColumnType yearColumnType)
            {
                //年度差の場合は計算しない
                if (this.IsDifference(yearColumnType))
                {
                    // Difference columns never get a composition ratio.
                    return decimal.Zero;
                }

                //行が存在しない場合や年度データが存在しない場合は構成比は算出しない
                if (targetItem == null || basePastComparison == null)
                {
                    // A missing item or a missing denominator row gives zero.
                    return decimal.Zero;
                }

                BETrialBalancePastComparisonItem baseItem = null;
                // If the denominator row has no item for this column, the result is zero.
                if (basePastComparison.ItemDictionary.TryGetValue(yearColumnType, out baseItem) == false)
                {
                    return decimal.Zero;
                }
                
                //分子か分母が0円だった場合は構成比は算出しない
                if (targetItem.Money == decimal.Zero || baseItem.Money == decimal.Zero)
                {
                    // Zero is returned instead of dividing by a zero denominator. A zero numerator
                    // also gives zero.
                    return decimal.Zero;
                }

                // The signed percentage of the denominator is passed to Tool.RoundOff with 2. For
                // example, 250 against 1000 gives 250 * 100 / 1000 = 25.
                return Tool.RoundOff(targetItem.Money * 100 / baseItem.Money, 2);
            }

            /// <summary>
            /// 前年対比を算出する
            /// </summary>
            /// <param name="itemDictionary"></param>
            /// <param name="yearColumnType"></param>
            /// <param name="is5Periods"></param>
            /// <returns></returns>
            protected decimal CalcYearToYearComparison(Dictionary<YearColumnType, BETrialBalancePastComparisonItem> itemDictionary, YearColumnType yearColumnType, bool is5Periods)
            {
                //5期表示の場合はt-4期、3期表示の場合はt-2期は比較対象の前年度がないため計算しない
                if ((is5Periods && yearColumnType == YearColumnType.TMinus4Ki) || (is5Periods == false && yearColumnType == YearColumnType.TMinus2Ki))
                {
                    // The oldest displayed column (TMinus4Ki in 5-period mode, TMinus2Ki in
                    // 3-period mode) has no earlier year, so it gets zero.
                    return decimal.Zero;
                }

                //年度差の場合
                if (this.IsDifference(yearColumnType))
                {
                    // Difference columns get a rate of change. All other columns get a plain
                    // ratio.
                    return this.CalcYearToYearComparisonDifference(itemDictionary, yearColumnType);
                }

                //上記以外の場合
                return this.CalcYearToYearComparisonNormal(itemDictionary, yearColumnType);
            }

            /// <summary>
            /// 前年対比（年度差）を算出する
            /// </summary>
            /// <param name="itemDictionary"></param>
            /// <param name="yearColumnType"></param>
            /// <returns></returns>
            private decimal CalcYearToYearComparisonDifference(Dictionary<YearColumnType, BETrialBalancePastComparisonItem> itemDictionary, YearColumnType yearColumnType)
            {
                //分母
                var baseYearColumnType = (yearColumnType == YearColumnType.Difference_T0vsT1) ? YearColumnType.TMinus1Ki : YearColumnType.TMinus2Ki;
                BETrialBalancePastComparisonItem baseItem = null;
                // Difference_T0vsT1 compares against TMinus1Ki. Every other difference column
                // compares against TMinus2Ki.
                itemDictionary.TryGetValue(baseYearColumnType, out baseItem);

                //分子
                var targetYearColumnType = (yearColumnType == YearColumnType.Difference_T0vsT1) ? YearColumnType.TMinus0Ki : YearColumnType.TMinus1Ki;
                BETrialBalancePastComparisonItem targetItem = null;
                // The numerator is the newer year of the pair. For example, T0 = 120 and T1 = -100
                // give (120 - (-100)) * 100 / 100 = 220, because the denominator is taken as an
                // absolute value.
                itemDictionary.TryGetValue(targetYearColumnType, out targetItem);

                //分母が0円場合は分子を返却
                if (baseItem.Money == decimal.Zero)
                {
                    // With a zero base, the newer year's money itself is returned instead of a
                    // percentage.
                    return Tool.RoundOff(targetItem.Money, 2);
                }

                //分母が0円以外の場合は増減率を返却
                return Tool.RoundOff((targetItem.Money - baseItem.Money) * 100 / Math.Abs(baseItem.Money), 2);
            }

            /// <summary>
            /// 前年対比（通常行）を算出する
            /// </summary>
            /// <param name="itemDictionary"></param>
            /// <param name="yearColumnType"></param>
            /// <returns></returns>
            private decimal CalcYearToYearComparisonNormal(Dictionary<YearColumnType, BETrialBalancePastComparisonItem> itemDictionary, YearColumnType yearColumnType)
            {
                // Each plain column is compared with the next older column. For example, TMinus1Ki
                // is compared with TMinus2Ki.
                BETrialBalancePastComparisonItem baseItem = null;
                
                //分母のYearColumnTypeを決定
                switch (yearColumnType) 
                {
                    case YearColumnType.TMinus0Ki:
                        itemDictionary.TryGetValue(YearColumnType.TMinus1Ki, out baseItem);
                        break;
                    case YearColumnType.TMinus1Ki:
                        itemDictionary.TryGetValue(YearColumnType.TMinus2Ki, out baseItem);
                        break;
                    case YearColumnType.TMinus2Ki:
                        itemDictionary.TryGetValue(YearColumnType.TMinus3Ki, out baseItem);
                        break;
                    case YearColumnType.TMinus3Ki:
                        itemDictionary.TryGetValue(YearColumnType.TMinus4Ki, out baseItem);
                        break;
                    default:
                        // Any other column, such as TMinus4Ki, throws. The caller returns zero for
                        // TMinus4Ki in 5-period mode before reaching this switch.
                        throw new TormetoBCException();
                }

                //分子
                BETrialBalancePastComparisonItem targetItem = null;
                // The numerator is the column's own item.
                itemDictionary.TryGetValue(yearColumnType, out targetItem);

                //分子か分母が0円場合は前年対比は計算しない
                if (baseItem.Money == decimal.Zero || targetItem.Money == decimal.Zero)
                {
                    // Zero is returned when either side is zero, unlike the difference variant,
                    // which then returns the money itself.
                    return decimal.Zero;
                }

                // This is a ratio, not a change. For example, 120 against 100 gives 120 * 100 /
                // 100 = 120. The base is not made absolute here, so a negative base flips the
                // sign.
                return Tool.RoundOff(targetItem.Money * 100 / baseItem.Money, 2);
            }

            /// <summary>
            /// ロックされた行の表示内容を消去する
            /// </summary>
            /// <param name="pastComparisonList"></param>
            private void SetLockRow(List<BETrialBalancePastComparison> pastComparisonList)
            {
                //科目・計算行のループ
                pastComparisonList.ForEach((pastComparison) =>
                   {
                       //科目・計算行以外は何もしない
                       if (pastComparison.DisplayItemType != DisplayItemType.Kmk &&
                           pastComparison.DisplayItemType != DisplayItemType.Calc)
                       {
                           // Only Kmk and Calc rows can be blanked.
                           return;
                       }
                       //ロックされていない場合は何もしない
                       if (pastComparison.Lock == false)
                       {
                           // Unlocked rows keep their contents.
                           return;
                       }
                       //表示名
                       pastComparison.ItemName = string.Empty;
                       //処理項目（指定年度以外の表示）
                       pastComparison.ItemDictionary = null;
                       //部門行.部門一覧
                       pastComparison.BuList = null;
                   });
            }

            /// <summary>
            /// ビューに返却する比較財務諸表の取得
            /// </summary>
            /// <param name="methodContext"></param>
            /// <param name="axisList"></param>
            /// <param name="pastComparisonList"></param>
            /// <returns></returns>
            private BITrialBalancePastComparisonResult CreateTrialBalancePastComparison(BCTrialBalancePastComparisonMethodContext methodContext, List<BETrialBalanceAxis> axisList, List<BETrialBalancePastComparison> pastComparisonList)
            {
                // Result lists for paper types that are not requested are never assigned here.
                var trialBalancePastComparison = new BITrialBalancePastComparisonResult();

                // One list is filled for each requested paper type.
                methodContext.NecessaryPaperTypeList.ForEach((paperType) =>
                {
                    switch (paperType)
                    {
                        // Each paper type maps to one result list and the matching output-sheet
                        // flag.
                        case PaperType.BSType01:
                            trialBalancePastComparison.BSList = this.FindPaper(methodContext, axisList, pastComparisonList, paperType, OutputSheetTypeFlags.BalanceSheet);
                            break;

                        case PaperType.ProfitAndLossStatement:
                            trialBalancePastComparison.PLList = this.FindPaper(methodContext, axisList, pastComparisonList, paperType, OutputSheetTypeFlags.ProfitAndLossStatement);
                            break;

                        case PaperType.ChangeBalanceSheet:
                            trialBalancePastComparison.CRList = this.FindPaper(methodContext, axisList, pastComparisonList, paperType, OutputSheetTypeFlags.ChangeBalanceSheet);
                            break;

                        default:
                            // A paper type outside these three stops the whole result with an
                            // exception.
                            throw new TormetoBCException("帳票区分が不正です。");
                    }
                });

                return trialBalancePastComparison;
            }

            /// <summary>
            /// 問い合わせ対象の帳票行を取得する
            /// </summary>
            /// <param name="methodContext"></param>
            /// <param name="axisList"></param>
            /// <param name="pastComparisonList"></param>
            /// <param name="paperType"></param>
            /// <param name="outputSheetTypeFlags"></param>
            /// <returns></returns>
            private List<BETrialBalancePastComparison> FindPaper(BCTrialBalancePastComparisonMethodContext methodContext, List<BETrialBalanceAxis> axisList, List<BETrialBalancePastComparison> pastComparisonList, PaperType paperType, OutputSheetTypeFlags outputSheetTypeFlags)
            {
                // The balance sheet is always returned. Profit-and-loss and change lists are
                // returned only when their bit is set in the context's OutputSheetTypeFlags;
                // otherwise the list is empty.
                if (paperType != PaperType.BSType01 && ((methodContext.OutputSheetTypeFlags & outputSheetTypeFlags) == OutputSheetTypeFlags.None))
                {
                    return new List<BETrialBalancePastComparison>();
                }

                // These are the axis rows that belong to this paper type.
                var selectedAxisList = axisList.FindAll((BETrialBalanceAxis axis) => { return axis.PaperType == paperType; });

                // FindAll keeps the order of pastComparisonList and includes each row whose
                // LayoutId belongs to any selected axis.
                return pastComparisonList.FindAll((BETrialBalancePastComparison pastComparison) =>
                {
                    return selectedAxisList.Exists((BETrialBalanceAxis selectedAxis) => { return selectedAxis.LayoutId == pastComparison.LayoutId; });
                });
            }
        }
    }
}
