/*
 * Builds the department and department-group columns of a budget-versus-actual report by rewriting
 * the Bu list of each row in ReportCreatorInfo.ReportList. SetBuData creates one monthly item per
 * department from BuList. SetBuGroupData creates one item per department group and sums the
 * group's member departments into it. Each item receives budget amounts taken from
 * buBudgetReportList and signed balances taken from thisYearZanBuDitionary, and under CalcWay.All
 * it also receives the amounts of the row's child accounts. When is0YenBu is false, items whose
 * budget and result are all zero are dropped, and Calc rows are held back. Those held-back rows
 * then get amount-free items only for the departments or groups that some Kmk row kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.BusinessEntity;
using TORMETO.Services;

namespace TORMETO.Acc.BusinessComponent
{
    internal partial class BCBudgetComparisonReportMethodContext : BCReportMethodContext
    {
        /// <summary>
        /// 予実対比表の部門別データを取得、設定します
        /// </summary>
        /// <param name="buBudgetReportList">予実対比表のバリューオブジェクト</param>
        /// <param name="thisYearZanBuDitionary">科目ごとの部門ごとに入っている残高</param>
        /// <param name="kmkDic">科目</param>
        private void SetBuData(List<BEBudgetReport> buBudgetReportList, Dictionary<IntDate, List<BEZanCalc>> thisYearZanBuDitionary, Dictionary<int, BEKmk> kmkDic, bool is0YenBu)
        {
            // ToDictionary throws on a duplicate KmkId, so buBudgetReportList must hold at most
            // one report per account ID.
            var buBudgetReportDic = buBudgetReportList.ToDictionary(target => target.KmkId);

            // Maps account ID to a map of department ID to budget item. It serves both the row's
            // own budget and, under CalcWay.All, the budgets of its child accounts. A duplicate
            // BuId inside one report's Bu list makes ToDictionary throw.
            Dictionary<int, Dictionary<int, BEBudgetBuMonthlyItem>> childKmkBuMonthlyItemDic = new Dictionary<int, Dictionary<int, BEBudgetBuMonthlyItem>>();
            Dictionary<int, BEBudgetBuMonthlyItem> buItemDic = null;
            buBudgetReportList.ForEach(report =>
            {
                buItemDic = report.Bu.ToDictionary(target => target.BuId);
                childKmkBuMonthlyItemDic.Add(report.KmkId, buItemDic);
            });

            // These three collections are created only when is0YenBu is false, and every later use
            // is guarded by the same flag, so they stay null otherwise.
            HashSet<int> usingBuIdList = null;
            List<BEBudgetReport> calcReportList = null;
            Dictionary<int, HashSet<int>> usingZanBuHashDic = null;
            if (is0YenBu == false)
            {
                usingBuIdList = new HashSet<int>();
                calcReportList = new List<BEBudgetReport>();
                usingZanBuHashDic = new Dictionary<int, HashSet<int>>();
                // Collects, for each account ID, every department that has a balance record in any
                // period, whatever its amount. A record whose debit and credit cancel still counts
                // here.
                foreach (var item in thisYearZanBuDitionary)
                {
                    item.Value.ForEach(zanCalc =>
                    {
                        HashSet<int> buHashSet = null;
                        if (usingZanBuHashDic.TryGetValue(zanCalc.KmkId, out buHashSet) == false)
                        {
                            buHashSet = new HashSet<int>();
                            usingZanBuHashDic.Add(zanCalc.KmkId, buHashSet);
                        }
                        buHashSet.Add(zanCalc.BuId);
                    });
                }
            }

            // The position of each interval in intervalList is used as the index into
            // ThisYearResult. That list is built from this same intervalList.
            var intervalList = ReportCreatorInfo.Condition.IntervalList;
            var monthRangeList = XComp.MonthRanges;
            // Each qualifying row has its Bu list replaced in place. Rows of other display types
            // keep their existing Bu.
            ReportCreatorInfo.ReportList.ForEach(report =>
            {
                // 一般行ではなかったら、何もしない
                if (report.DisplayItemType != DisplayItemType.Kmk && report.DisplayItemType != DisplayItemType.Calc)
                {
                    return;
                }

                // 残高零円部分を表示しない/一般摘要の表示指定ありの場合。一般摘要は計算していないので、一時格納する
                if (is0YenBu == false && report.DisplayItemType == DisplayItemType.Calc)
                {
                    // Calc rows are deferred because the departments they show depend on which
                    // departments the Kmk rows keep. They are filled after this loop.
                    calcReportList.Add(report);
                    return;
                }

                // 部門リスト
                var buMonthlyTotalList = new List<BEBudgetBuMonthlyItem>();

                // 行から当画面指定の科目番号の情報を探し、存在しない場合は、全部を0として扱う
                BEBudgetReport targetReport = null;
                Dictionary<int, BEBudgetBuMonthlyItem> buMonthlyItemDic = null;
                // For a Calc row, or an account with no budget report, targetReport and
                // buMonthlyItemDic stay null. The budget then contributes nothing, but balances
                // are still merged.
                if ((report.DisplayItemType == DisplayItemType.Kmk) && buBudgetReportDic.ContainsKey(report.KmkId))
                {
                    targetReport = buBudgetReportDic[report.KmkId];
                    buMonthlyItemDic = childKmkBuMonthlyItemDic[report.KmkId];
                }

                // 残高にある部門情報にバジェットから得た行の部門情報情報を追加する
                HashSet<int> targetBuHashSet = null;
                // For ContainByKmk rows, the eligible departments are those with a balance record
                // for the account plus those in its budget. A set taken from usingZanBuHashDic is
                // the stored object, so the budget departments added here stay in it for later
                // rows with the same KmkId.
                if (is0YenBu == false && report.CalcWay == CalcWay.ContainByKmk)
                {
                    if (usingZanBuHashDic.TryGetValue(report.KmkId, out targetBuHashSet) == false)
                    {
                        targetBuHashSet = new HashSet<int>();
                        usingZanBuHashDic.Add(report.KmkId, targetBuHashSet);
                    }

                    if (targetReport != null)
                    {
                        targetReport.Bu.ForEach(target =>
                        {
                            targetBuHashSet.Add(target.BuId);
                        });
                    }
                }

                // 全部門を回しながら、部門情報を作る
                ReportCreatorInfo.BuList.ForEach(beBu =>
                {
                    // 残高零円部門を表示しない/負債区分「号ごとのみ」の場合で、バジェットでも設定されていない場合、スキップする
                    if (is0YenBu == false && report.CalcWay == CalcWay.ContainByKmk && targetBuHashSet.Contains(beBu.Id) == false)
                    {
                        return;
                    }

                    // 部門ごとのバジェット入力値リスト
                    var buMonthlyItem = new BEBudgetBuMonthlyItem();
                    buMonthlyItem.BuId = beBu.Id;
                    // Budget and result lists are built fresh from the same intervals and month
                    // ranges, and they are then accumulated into. Total is a new item that this
                    // method never sums.
                    buMonthlyItem.MonthlyItem = CreateMonthlyItemList(intervalList, monthRangeList);
                    buMonthlyItem.Total = new BEBudgetMonthlyItem();
                    buMonthlyItem.ThisYearResult = CreateMonthlyItemList(intervalList, monthRangeList);

                    // 部門ごとの今年度実績
                    if (thisYearZanBuDitionary != null && report.DisplayItemType == DisplayItemType.Kmk)
                    {
                        // 初期値を作る
                        BEBudgetBuMonthlyItem childMonthlyItem = null;
                        // A department with no budget entry leaves childMonthlyItem null, so the
                        // merge adds only balances.
                        if (buMonthlyItemDic != null) buMonthlyItemDic.TryGetValue(beBu.Id, out childMonthlyItem);

                        // 集計
                        MergeBuMonthlyItem(buMonthlyItem, childMonthlyItem, thisYearZanBuDitionary, intervalList, report, beBu, report.Kmk);

                        // 負債区分が「号ごと含む」である時は、子科目を集計する
                        if (report.CalcWay == CalcWay.All)
                        {
                            report.ChildKmkIdList.ForEach(targetKmk =>
                            {
                                Dictionary<int, BEBudgetBuMonthlyItem> itemDic;
                                BEBudgetBuMonthlyItem tagetChildMonthlyItem = null;
                                if (childKmkBuMonthlyItemDic.TryGetValue(targetKmk, out itemDic))
                                {
                                    itemDic.TryGetValue(beBu.Id, out tagetChildMonthlyItem);
                                }

                                BEKmk targetChildKmk = null;
                                if (kmkDic.TryGetValue(targetKmk, out targetChildKmk) == false) return;
                                MergeBuMonthlyItem(buMonthlyItem, tagetChildMonthlyItem, thisYearZanBuDitionary, intervalList, report, beBu, targetChildKmk);
                            });
                        }
                    }

                    // バジェットあるいは修正残が0円でない場合、計算を続ける
                    if (is0YenBu
                      || buMonthlyItem.MonthlyItem.Exists(target => target.Money != decimal.Zero)
                      || buMonthlyItem.ThisYearResult.Exists(target => target.Money != decimal.Zero))
                    {
                        // 集計結果のリストに追加する
                        buMonthlyTotalList.Add(buMonthlyItem);

                        if (is0YenBu == false)
                        {
                            // Records the departments kept by any Kmk row; the deferred Calc rows
                            // are shaped from this set.
                            usingBuIdList.Add(buMonthlyItem.BuId);
                        }
                    }
                });

                // 全部門の入力値、修正残で補正された情報をレポートに設定する
                report.Bu = buMonthlyTotalList;
            });

            // 0円部門を表示しない/一般摘要の表示指定ありの場合
            if (is0YenBu == false)
            {
                // Where preserves BuList order, so Calc rows list their departments in the same
                // order as Kmk rows. Their items carry no merged amounts.
                var usingBuList = ReportCreatorInfo.BuList.Where(target => usingBuIdList.Contains(target.Id)).ToList();
                calcReportList.ForEach(report =>
                {
                    List<BEBudgetBuMonthlyItem> buMonthlyTotalList = new List<BEBudgetBuMonthlyItem>();
                    usingBuList.ForEach(bu =>
                    {
                        var monthlyItem = new BEBudgetBuMonthlyItem();
                        monthlyItem.BuId = bu.Id;
                        monthlyItem.MonthlyItem = CreateMonthlyItemList(intervalList, monthRangeList);
                        monthlyItem.Total = new BEBudgetMonthlyItem();
                        monthlyItem.ThisYearResult = CreateMonthlyItemList(intervalList, monthRangeList);
                        buMonthlyTotalList.Add(monthlyItem);
                    });
                    report.Bu = buMonthlyTotalList;
                });
            }
        }

        /// <summary>
        /// 予算額と修正残を計算して、Targetに格納する
        /// </summary>
        private static void MergeBuMonthlyItem(BEBudgetBuMonthlyItem buMonthlyItem, BEBudgetBuMonthlyItem childKmkBuMonthlyItem, Dictionary<IntDate, List<BEZanCalc>> thisYearZanBuDictionary, List<PeriodDate> intervalList, BEBudgetReport report, BEBu beBu, BEKmk childKmk)
        {
            // Adds this account's budget into the row item, passing both the row account's and
            // this account's debit/credit modes.
            if (childKmkBuMonthlyItem != null && childKmkBuMonthlyItem.MonthlyItem != null)
            {
                BEBudgetReport.AddMonthlyItemValues(buMonthlyItem.MonthlyItem, childKmkBuMonthlyItem.MonthlyItem, report.Kmk.DrCrMode, childKmk.DrCrMode);
            }

            var index = 0;
            intervalList.ForEach(periodDate =>
            {
                // The indexer throws KeyNotFoundException if an interval's DateFrom has no entry.
                // Find returns only the first record matching the account and department, so one
                // record per period is used.
                var targetZan = thisYearZanBuDictionary[periodDate.DateFrom].Find(target => target.KmkId == childKmk.Id && target.BuId == beBu.Id);
                if (targetZan != null)
                {
                    decimal targetZanMoney = default(decimal);
                    // Signed balance: a debit account gives Dr−Cr, and a credit account gives
                    // −(Dr−Cr). Example: a credit account with Dr 30 and Cr 100 gives −(30−100) =
                    // 70. Any other mode leaves 0.
                    switch (childKmk.DrCrMode)
                    {
                        case DrCrMode.Dr:
                            targetZanMoney = targetZan.DrMoney - targetZan.CrMoney;
                            break;
                        case DrCrMode.Cr:
                            targetZanMoney = targetZan.DrMoney - targetZan.CrMoney;
                            targetZanMoney = decimal.MinusOne * targetZanMoney;
                            break;
                    }

                    // 設定値のマージ
                    if (report.Kmk.DrCrMode == childKmk.DrCrMode)
                    {
                        buMonthlyItem.ThisYearResult[index].Money = buMonthlyItem.ThisYearResult[index].Money + targetZanMoney;
                    }
                    else
                    {
                        buMonthlyItem.ThisYearResult[index].Money = buMonthlyItem.ThisYearResult[index].Money - targetZanMoney;
                    }
                }
                // The index advances even when no record is found, which keeps each period aligned
                // with its slot in ThisYearResult.
                index++;
            });
        }

        /// <summary>
        /// 予算額と修正残を計算して、ターゲットに格納する
        /// </summary>
        private void SetBuGroupData(List<BEBudgetReport> buBudgetReportList, Dictionary<IntDate, List<BEZanCalc>> thisYearZanBuDitionary, Dictionary<int, BEKmk> kmkDict, bool is0YenBu)
        {
            // Same account → department → budget shape as in SetBuData; duplicate account or
            // department IDs throw.
            var budgetByBuIdByKmkIdDict = new Dictionary<int, Dictionary<int, BEBudgetBuMonthlyItem>>();
            buBudgetReportList.ForEach(report =>
            {
                budgetByBuIdByKmkIdDict.Add(report.KmkId, report.Bu.ToDictionary(target => target.BuId));
            });

            // Groups with an empty ExpandIdList are never shown in any row.
            var targetAllBuGroupList = ReportCreatorInfo.BuGroupList.FindAll(buGroup => 0 < buGroup.ExpandIdList.Count);
            var intervalList = ReportCreatorInfo.Condition.IntervalList;
            var monthRangeList = XComp.MonthRanges;
            var buDict = ReportCreatorInfo.BuList.ToDictionary(bu => bu.Id);
            // Unlike SetBuData, this enumerates the balance dictionary unconditionally, so it must
            // not be null here.
            var usedZanBuIdsByKmkIdDict = CreateUsedZanBuIdsByKmkIdDictionary(thisYearZanBuDitionary);
            var calcRowList = new List<BEBudgetReport>();
            // Holds the IDs of groups kept by any Kmk row; the deferred Calc rows get exactly
            // these groups.
            var calcRowAddBuGroupIds = new HashSet<int>();

            ReportCreatorInfo.ReportList.ForEach(report =>
            {
                // 一般行ではなかったら、何もしない
                if (report.DisplayItemType != DisplayItemType.Kmk && report.DisplayItemType != DisplayItemType.Calc)
                {
                    return;
                }

                // 残高零円部分を表示しない/一般摘要の表示指定ありの場合。一般摘要は計算していないので、一時格納する
                if (!is0YenBu && report.DisplayItemType == DisplayItemType.Calc)
                {
                    calcRowList.Add(report);
                    return;
                }

                // 集計可能な部門IDを取得
                HashSet<int> usedBuIds = null;
                // usedBuIds stays null for other CalcWay values. GetTargetBuGroupList and
                // GetTargetBuIdList read it only under ContainByKmk.
                if (report.CalcWay == CalcWay.ContainByKmk)
                {
                    usedBuIds = CreateUsedBuIDHashSet(usedZanBuIdsByKmkIdDict, report.KmkId, budgetByBuIdByKmkIdDict);
                }

                // 部門リスト
                var buGroupMonthlyItemList = new List<BEBudgetBuMonthlyItem>();

                var targetBuGroupList = GetTargetBuGroupList(report, is0YenBu, targetAllBuGroupList, usedBuIds);
                targetBuGroupList.ForEach(buGroup =>
                {
                    // The item's BuId holds the group ID, so group columns reuse the department
                    // item type.
                    var buGroupMonthlyItem = CreateBEBudgetBuMonthlyItem(buGroup.Id, intervalList, monthRangeList);
                    // A Calc row reaches here only when is0YenBu is true and gets an empty item
                    // for every group.
                    if (report.DisplayItemType == DisplayItemType.Calc)
                    {
                        buGroupMonthlyItemList.Add(buGroupMonthlyItem);
                    }
                    else
                    {
                        // Member IDs that are not in BuList are skipped at the TryGetValue below.
                        var targetBuIdList = GetTargetBuIdList(report.CalcWay, buGroup, usedBuIds);
                        targetBuIdList.ForEach(targetBuId =>
                        {
                            BEBu bu;
                            if (!buDict.TryGetValue(targetBuId, out bu)) return;

                            var beKmk = report.Kmk;
                            // 予算額取得
                            MergeBuGroupMonthlyItem(budgetByBuIdByKmkIdDict, beKmk, bu, buGroupMonthlyItem, thisYearZanBuDitionary, intervalList, report);

                            // 負債区分が「号ごと含む」である時は、子科目を集計する
                            if (report.CalcWay == CalcWay.All)
                            {
                                report.ChildKmkIdList.ForEach(childKmkId =>
                                {
                                    BEKmk childKmk;
                                    if (kmkDict.TryGetValue(childKmkId, out childKmk))
                                    {
                                        MergeBuGroupMonthlyItem(budgetByBuIdByKmkIdDict, childKmk, bu, buGroupMonthlyItem, thisYearZanBuDitionary, intervalList, report);
                                    }
                                });
                            }
                        });

                        // バジェットあるいは修正残が0円でない場合、部門グループを計算対象に加える
                        if (is0YenBu
                            || buGroupMonthlyItem.MonthlyItem.Exists(target => target.Money != decimal.Zero)
                            || buGroupMonthlyItem.ThisYearResult.Exists(target => target.Money != decimal.Zero))
                        {
                            buGroupMonthlyItemList.Add(buGroupMonthlyItem);
                            if (!is0YenBu)
                            {
                                calcRowAddBuGroupIds.Add(buGroup.Id);
                            }
                        }
                    }
                });

                report.Bu = buGroupMonthlyItemList;
            });

            if (!is0YenBu)
            {
                // The deferred Calc rows are handed the group IDs that Kmk rows kept.
                AddCalculationBuGroupRows(calcRowAddBuGroupIds, calcRowList, intervalList, monthRangeList);
            }
        }

        // <summary>
        // 科目の部門別残高に残存している部門IDの集計情報を作成する
        // </summary>
        // <param name="thisYearZanBuDictionary">今年残</param>
        // <returns>残高に残存している部門IDの集計情報</returns>
        private Dictionary<int, HashSet<int>> CreateUsedZanBuIdsByKmkIdDictionary(Dictionary<IntDate, List<BEZanCalc>> thisYearZanBuDictionary)
        {
            Dictionary<int, HashSet<int>> usedBuIdsByKmkIdDict = new Dictionary<int, HashSet<int>>();
            // Records, for each account ID, every department that has a balance record in any
            // period, regardless of amount.
            foreach (var item in thisYearZanBuDictionary)
            {
                item.Value.ForEach(zanCalc =>
                {
                    HashSet<int> buHashSet = null;
                    if (usedBuIdsByKmkIdDict.TryGetValue(zanCalc.KmkId, out buHashSet) == false)
                    {
                        buHashSet = new HashSet<int>();
                        usedBuIdsByKmkIdDict.Add(zanCalc.KmkId, buHashSet);
                    }
                    buHashSet.Add(zanCalc.BuId);
                });
            }
            return usedBuIdsByKmkIdDict;
        }

        // <summary>
        // 残高に残存している部門IDと部門別予算に入力されている部門IDをマージした集計情報を取得する
        // <param name="usedZanBuIdsByKmkIdDict">残高に残存している部門IDの集計情報</param>
        // <param name="kmkId">科目ID</param>
        // <param name="budgetByBuIdByKmkIdDict">部門別予算</param>
        // </summary>
        // <returns>残高に残存している部門IDと部門別予算に入力されている部門IDをマージした集計情報</returns>
        private HashSet<int> CreateUsedBuIDHashSet(Dictionary<int, HashSet<int>> usedZanBuIdsByKmkIdDict, int kmkId, Dictionary<int, Dictionary<int, BEBudgetBuMonthlyItem>> budgetByBuIdByKmkIdDict)
        {
            HashSet<int> usedBuIdSet = null;
            // When the account is present, the returned set is the object stored in
            // usedZanBuIdsByKmkIdDict. The budget departments added below therefore persist for
            // later rows of the same account. Otherwise a new set is returned and not stored.
            if (!usedZanBuIdsByKmkIdDict.TryGetValue(kmkId, out usedBuIdSet))
            {
                usedBuIdSet = new HashSet<int>();
            }

            Dictionary<int, BEBudgetBuMonthlyItem> buBudgetReportList = null;
            if (budgetByBuIdByKmkIdDict.TryGetValue(kmkId, out buBudgetReportList))
            {
                foreach (var targetBuId in buBudgetReportList.Keys)
                {
                    usedBuIdSet.Add(targetBuId);
                }
            }

            return usedBuIdSet;
        }

        /// <summary>
        /// 部門グループを取得する。
        /// </summary>
        /// <param name="report">予実対比表バリューオブジェクト</param>
        /// <param name="is0YenBu">"0円部門を表示しない"チェック状態</param>
        /// <param name="targetAllBuGroupList">部門グループリスト</param>
        /// <param name="usedBuIds">残高に残存している部門IDと部門別予算に入力されている部門IDをマージした集計情報</param>
        /// <returns>部門グループリスト</returns>
        /// <remarks>
        /// 表示対象の部門グループを取得する。
        /// "0円部門を表示しない"がオンの場合は
        /// ・一般行かつ負債区分が「合計のみ」で使用している部門IDが1つでもある部門グループを表示対象とする
        /// </remarks>
        private List<BEBuGroup> GetTargetBuGroupList(BEBudgetReport report, bool is0YenBu, List<BEBuGroup> targetAllBuGroupList, HashSet<int> usedBuIds)
        {
            // The filter applies only to Kmk rows with ContainByKmk while zero departments are
            // hidden. In that case a group is kept if any of its members is in usedBuIds. In all
            // other cases every group with members is returned.
            if (report.DisplayItemType == DisplayItemType.Kmk
                && !is0YenBu
                && report.CalcWay == CalcWay.ContainByKmk)
            {
                return targetAllBuGroupList.FindAll(buGroup => buGroup.ExpandIdList.Exists(id => usedBuIds.Contains(id)));
            }
            return targetAllBuGroupList;
        }

        /// <summary>
        /// 部門グループ別予算を作る。
        /// </summary>
        /// <param name="buGroupId">部門グループID</param>
        /// <param name="intervalList">決算期間リスト</param>
        /// <param name="monthRangeList">月範囲</param>
        /// <returns>部門グループ別予算</returns>
        private BEBudgetBuMonthlyItem CreateBEBudgetBuMonthlyItem(int buGroupId, List<PeriodDate> intervalList, List<BEMonthRange> monthRangeList)
        {
            return new BEBudgetBuMonthlyItem()
            {
                BuId = buGroupId,
                MonthlyItem = CreateMonthlyItemList(intervalList, monthRangeList),
                Total = new BEBudgetMonthlyItem(),
                ThisYearResult = CreateMonthlyItemList(intervalList, monthRangeList)
            };
        }

        /// <summary>
        /// グループに所属している部門リストを取得する。
        /// </summary>
        /// <param name="calcWay">負債区分</param>
        /// <param name="beBuGroup">部門グループID</param>
        /// <param name="usedBuIds">残高に残存している部門IDと部門別予算に入力されている部門IDをマージした集計情報</param>
        /// <returns>部門IDリスト</returns>
        /// <remarks>
        /// 負債区分が「号ごとのみ」の場合は残高、バジェットで使用されている部門IDのみを返却する。
        /// </remarks>
        private List<int> GetTargetBuIdList(CalcWay calcWay, BEBuGroup beBuGroup, HashSet<int> usedBuIds)
        {
            // Under ContainByKmk only members with a balance record or a budget entry are summed,
            // whatever is0YenBu is. Otherwise the group's own ExpandIdList instance is returned.
            return (calcWay == CalcWay.ContainByKmk)
                ? beBuGroup.ExpandIdList.FindAll(id => usedBuIds.Contains(id))
                : beBuGroup.ExpandIdList;
        }

        /// <summary>
        /// 予算を取得する。
        /// </summary>
        /// <param name="budgetByBuIdByKmkIdDict">科目別部門別予算</param>
        /// <param name="kmkId">科目ID</param>
        /// <param name="buId">部門ID</param>
        /// <returns>予算</returns>
        /// <remarks>
        /// 入力値がない場合はnullを返す
        /// </remarks>
        private BEBudgetBuMonthlyItem GetBEBudgetBuMonthlyItem(Dictionary<int, Dictionary<int, BEBudgetBuMonthlyItem>> budgetByBuIdByKmkIdDict, int kmkId, int buId)
        {
            Dictionary<int, BEBudgetBuMonthlyItem> buBudgetReportDic;
            BEBudgetBuMonthlyItem childMonthlyItem = null;
            // Returns null when either the account or the department has no budget entry.
            if (budgetByBuIdByKmkIdDict.TryGetValue(kmkId, out buBudgetReportDic))
            {
                buBudgetReportDic.TryGetValue(buId, out childMonthlyItem);
            }
            return childMonthlyItem;
        }


        /// <summary>
        /// 予算額と修正残を計算して、ターゲットに格納する
        /// </summary>
        private void MergeBuGroupMonthlyItem(Dictionary<int, Dictionary<int, BEBudgetBuMonthlyItem>> budgetByBuIdByKmkIdDict, BEKmk beKmk, BEBu beBu,
            BEBudgetBuMonthlyItem buMonthlyItem, Dictionary<IntDate, List<BEZanCalc>> thisYearZanBuDictionary, List<PeriodDate> intervalList, BEBudgetReport report)
        {
            // 予算額取得
            var childMonthlyItem = GetBEBudgetBuMonthlyItem(budgetByBuIdByKmkIdDict, beKmk.Id, beBu.Id);
            // Works like MergeBuMonthlyItem, but looks the budget up by account and department,
            // and leaves the balance arithmetic to CalcThisYearResultMoney.
            if (childMonthlyItem != null && childMonthlyItem.MonthlyItem != null)
            {
                BEBudgetReport.AddMonthlyItemValues(buMonthlyItem.MonthlyItem, childMonthlyItem.MonthlyItem, report.Kmk.DrCrMode, beKmk.DrCrMode);
            }

            var index = 0;
            intervalList.ForEach(periodDate =>
            {
                // Throws KeyNotFoundException if an interval's DateFrom is missing from the
                // balance dictionary; only the first matching record is used.
                var targetZan = thisYearZanBuDictionary[periodDate.DateFrom].Find(target => target.KmkId == beKmk.Id && target.BuId == beBu.Id);
                if (targetZan != null)
                {
                    buMonthlyItem.ThisYearResult[index].Money = CalcThisYearResultMoney(beKmk.DrCrMode, targetZan, report.Kmk.DrCrMode, buMonthlyItem.ThisYearResult[index].Money);
                }
                // The index advances for every interval so that periods with no record keep their
                // alignment.
                index++;
            });
        }

        /// <summary>
        /// 今期の実績額を計算する。
        /// </summary>
        /// <param name="childKmkDrCrMode">子科目の借貸</param>
        /// <param name="targetZan">今期の残高</param>
        /// <param name="reportDrCrMode">科目の借貸</param>
        /// <param name="baseMoney">基礎額</param>
        /// <returns>今期の実績額</returns>
        private decimal CalcThisYearResultMoney(DrCrMode childKmkDrCrMode, BEZanCalc targetZan, DrCrMode reportDrCrMode, decimal baseMoney)
        {
            // Same sign rule as MergeBuMonthlyItem: Dr−Cr for a debit account, −(Dr−Cr) for a
            // credit account, and 0 for any other mode.
            decimal targetZanMoney = default(decimal);
            switch (childKmkDrCrMode)
            {
                case DrCrMode.Dr:
                    targetZanMoney = targetZan.DrMoney - targetZan.CrMoney;
                    break;
                case DrCrMode.Cr:
                    targetZanMoney = targetZan.DrMoney - targetZan.CrMoney;
                    targetZanMoney = decimal.MinusOne * targetZanMoney;
                    break;
            }

            // Example: baseMoney is 200, the row is debit, and the child is credit with Dr 30 and
            // Cr 100. The signed balance is 70 and the sides differ, so the method returns 200 −
            // 70 = 130.
            if (reportDrCrMode == childKmkDrCrMode)
            {
                return baseMoney = baseMoney + targetZanMoney;
            }
            else
            {
                return baseMoney = baseMoney - targetZanMoney;
            }
        }
    }
}
