/*
 * Builds the rows of a multi-period comparative financial statement. SetCalcRow totals the amounts
 * of a calculated row's target accounts for each plain year column, then derives the Difference
 * and Ratio columns through CalcMoneyDifference. RemovePastComparison uses IsRemove to prune axes
 * and detail rows that should not be printed, and SetRatio fills in the composition ratio and
 * year-to-year comparison on every account and calc row. FormatLockRow blanks locked rows, and
 * SetPaper distributes the rows to the result by paper type. CreateOutputCandidateList picks the
 * departments to output by asking the balance calculator whether any balance exists. SetCalcRow
 * reads account rows from calculatedPastComparisonList, so those rows must already hold their
 * per-column items when it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 財務諸表・比較財務諸表の共通処理を集めたFacadeクラスです
    /// </summary>
    public partial class BCTrialBalancePastComparison : ContextBoundObject
    {
        //                ------------------------------------------
        //                For Auto Calculation (Common Area) --- START
        //                ------------------------------------------

        /// <summary>
        /// 計算行の情報に値を代入します
        /// </summary>
        /// <param name="calcRow">計算行の情報</param>        
        /// <param name="calculatedPastComparisonList">計算された明細情報</param>
        /// <param name="beAxis">軸の情報</param>        
        /// <param name="kmkList">科目情報リスト</param>
        /// <param name="yearColumnTypeList">年の欄の種類</param>
        /// <param name="is0Yen">0円除外をするか</param>
        /// <param name="axisList">対象の軸の情報</param>
        private void SetCalcRow(BETrialBalancePastComparison calcRow, List<BETrialBalancePastComparison> calculatedPastComparisonList, BETrialBalanceAxis beAxis, List<BEKmk> kmkList, List<YearColumnType> yearColumnTypeList, bool is0Yen, List<BETrialBalanceAxis> axisList)
        {
            // A null calc row is ignored and returns without changing anything.
            if (calcRow == null) return;

            BETrialBalancePastComparisonItem pastComparisonItem = null;
            // Collects the accounts whose amounts are summed into this calc row. In the group
            // branch an account is added once for each group type it matches.
            List<BEKmk> targetKmkList = new List<BEKmk>();

            //算出方法が科目一覧の場合
            if (beAxis.CalcWay == CalcWay.AccountItems)
            {
                //情報取得キーList作成
                HashSet<int> targetKmkIdHash = new HashSet<int>();
                // Each child account ID is added, together with the children of any account-type
                // axis that also uses AccountItems for that same account, which gives one level of
                // nesting. The HashSet keeps an ID reached both ways from counting twice. Example:
                // children {10, 20}, where the axis for 20 lists {21, 22}, gives {10, 20, 21, 22}.
                beAxis.ChildKmkList.ForEach(childKmk =>
                {
                    targetKmkIdHash.Add(childKmk.Id);

                    BETrialBalanceAxis jukeyzanteisanAxis = axisList.Find(axisChild => axisChild.DisplayItemType == DisplayItemType.Kmk && axisChild.CalcWay == CalcWay.AccountItems && axisChild.Kmk.Id == childKmk.Id);
                    if (jukeyzanteisanAxis != null && jukeyzanteisanAxis.ChildKmkList != null)
                    {
                        jukeyzanteisanAxis.ChildKmkList.ForEach(axisChildKmk => { targetKmkIdHash.Add(axisChildKmk.Id); });
                    }
                });

                //対象科目取得
                targetKmkIdHash.ToList().ForEach(targetKmkId =>
                {
                    // IDs with no matching account in kmkList are dropped silently.
                    BEKmk addingKmk = kmkList.Find(targetKmk => targetKmk.Id == targetKmkId);
                    if (addingKmk != null) targetKmkList.Add(addingKmk);
                });
            }
            //算出方法が科目グループの場合
            else
            {
                // Every account in kmkList is tested against each group type in the axis's
                // GroupTypeList.
                beAxis.GroupTypeList.ForEach(groupType =>
                {
                    kmkList.ForEach(kmk =>
                    {
                        if (kmk.IsGroupType(groupType)) targetKmkList.Add(kmk);
                    });
                });
            }

            // When zero-yen rows are hidden and no account qualifies, the row's dictionary becomes
            // null. IsRemove later treats a null dictionary on a Calc row as a reason to remove
            // it.
            if (!is0Yen && targetKmkList.Count == 0)
            {
                calcRow.ItemDictionary = null;
                return;
            }

            Dictionary<YearColumnType, BETrialBalancePastComparisonItem> itemDictionary = new Dictionary<YearColumnType, BETrialBalancePastComparisonItem>();

            // The first pass handles only the plain period columns. Difference and Ratio are
            // skipped here because the second pass derives them from these totals.
            yearColumnTypeList.ForEach(yearColumnType =>
            {
                //差引前期比(円)と差引前期比(%)の場合は何もしない
                if (yearColumnType == YearColumnType.Difference
                    || yearColumnType == YearColumnType.Ratio)
                    return;

                // pastComparisonItem is captured by both passes, so a new instance is created for
                // each column before anything is added to it.
                pastComparisonItem = new BETrialBalancePastComparisonItem();

                targetKmkList.ForEach(targetKmk =>
                {
                    //明細リストの該当の情報を取得する
                    BETrialBalancePastComparison addedpastComparison = calculatedPastComparisonList.Find(monthly => monthly.DisplayItemType == DisplayItemType.Kmk
                                                                                                                                       && monthly.KmkId == targetKmk.Id);

                    //全項目金額表示がFalseかつ、該当する明細の設定がない場合は何もしない
                    if ((!is0Yen) && (addedpastComparison == null))
                        return;

                    //加算する科目の情報
                    BETrialBalancePastComparisonItem addingItem = null;

                    // TryGetValue leaves addingItem null when the source row has no entry for this
                    // column.
                    if (addedpastComparison != null)
                        addedpastComparison.ItemDictionary.TryGetValue(yearColumnType, out addingItem);

                    //実際に加算する科目情報を取得する
                    decimal addingMoney = GetAddingCalculationRowMoney(addingItem, beAxis, targetKmk);

                    //計算行の科目情報に代入する
                    pastComparisonItem.Money += addingMoney;

                    //加算する科目にロックがかかっていた場合
                    if (!calcRow.Lock && targetKmk.KmkLockType == MasterLockType.Locked)
                    {
                        //全項目金額表示した時、明細リストの対象の科目情報がない場合はロック科目
                        if (is0Yen)
                            calcRow.Lock = true;
                        //ロック科目にかかっている且つ、加算する科目情報が金額ゼロ円以外の場合は、計算行にロックがかかる
                        else
                        {
                            // In zero-hidden mode a locked account locks the row only if it
                            // actually contributes a nonzero amount. A locked account with 0 in
                            // every column leaves the row unlocked. Once Lock is true it stays
                            // true for the remaining accounts and columns.
                            if ((addingItem != null) && (addingMoney != 0))
                                calcRow.Lock = true;
                        }
                    }
                });

                // Dictionary.Add throws if yearColumnTypeList contains the same column twice.
                itemDictionary.Add(yearColumnType, pastComparisonItem);
            });

            //明細の更新(差引前期比の加算)
            yearColumnTypeList.ForEach(yearColumnType =>
            {
                // This second pass runs only after every plain column is in itemDictionary,
                // because CalcMoneyDifference reads those entries to derive Difference and Ratio.
                if (yearColumnType == YearColumnType.Difference ||
                    yearColumnType == YearColumnType.Ratio)
                {
                    pastComparisonItem = new BETrialBalancePastComparisonItem();

                    decimal moneyDifference = CalcMoneyDifference(itemDictionary, yearColumnType);
                    pastComparisonItem.Money = moneyDifference;

                    itemDictionary.Add(yearColumnType, pastComparisonItem);
                }
            });

            // The finished dictionary replaces the row's previous one only at the end, after all
            // columns are built.
            calcRow.ItemDictionary = itemDictionary;
        }


        /// <summary>
        /// 実際に加算する計算行の科目情報を取得します
        /// </summary>
        /// <param name="addingItem">加算する科目の情報</param>
        /// <param name="beAxis">軸の情報</param>
        /// <param name="addingItemKmk">加算する科目の情報</param>
        /// <returns>科目金額</returns>
        private decimal GetAddingCalculationRowMoney(BETrialBalancePastComparisonItem addingItem, BETrialBalanceAxis beAxis, BEKmk addingItemKmk)
        {
            // A missing source item contributes zero.
            if (addingItem == null) return decimal.Zero;

            //加算する科目金額を取得する
            decimal addingMoney = addingItem.GetBeforeMergeAxisMoney(beAxis.PaperType);

            //算出する科目が加算する科目と同じ貸借区分の場合は足し算
            if (beAxis.DrCrMode == addingItemKmk.DrCrMode)
            {
                // When the calc row and the account are on the same debit/credit side, the amount
                // is added as it is.
                return addingMoney;
            }
            //算出する科目が加算する科目と異なる場合は引き算
            else
            {
                // When the sides differ, the amount is subtracted. Example: a debit-side row
                // summing a credit account holding 500 receives -500.
                return decimal.Negate(addingMoney);
            }
        }

        /// <summary>
        /// 印刷の対象にならない軸を削除します
        /// </summary>
        /// <param name="axisList">軸の情報</param>
        /// <param name="pastComparisonList">比較財務諸表の明細情報</param>
        /// <param name="is0Yen">0円を表示するか</param>
        /// <param name="collationType">データベースの照合順序の形式</param>
        /// <param name="editList">比較財務諸表の編集情報</param>
        private void RemovePastComparison(List<BETrialBalanceAxis> axisList, List<BETrialBalancePastComparison> pastComparisonList, bool is0Yen, DatabaseCollationType collationType, List<BETrialBalanceEdit> editList)
        {
            //比較財務諸表明細画面の計算行の編集情報とその他の軸情報からの該当の行レイアウトIDのペア情報
            Dictionary<int, bool> shirinkDictionary = new Dictionary<int, bool>();

            // Collects the layout IDs of Shrink edits; only the keys are consulted later. The
            // ContainsKey check stops Add from throwing on repeated IDs. Axes are then removed
            // through IsRemove, and any detail row with no surviving axis of the same layout and
            // order number is dropped. Kmk rows are matched to that axis by account ID, and other
            // rows by insert-position code under the given collation.
            editList.ForEach(edit =>
            {
                if (edit.DisplayItemType == DisplayItemType.Shrink
                    && shirinkDictionary.ContainsKey(edit.TrialBalanceLayoutId) == false)
                    shirinkDictionary.Add(edit.TrialBalanceLayoutId, false);
            });

            //軸情報の削除                                     
            axisList.RemoveAxis(axis => IsRemove(axis, pastComparisonList, is0Yen, collationType, shirinkDictionary));

            //比較財務諸表の明細情報の削除 
            pastComparisonList.RemoveAll(pastComparison => axisList.Exists(axis => axis.LayoutId == pastComparison.LayoutId
                && axis.OrderNumber == pastComparison.OrderNumber
                && (axis.DisplayItemType != DisplayItemType.Kmk ? StringTool.Equals(pastComparison.InsertPositionKmkCode, axis.InsertPositionKmkCode, collationType) : pastComparison.KmkId == axis.Kmk.Id)) == false);
        }


        /// <summary>
        /// 削除するかを設定します
        /// </summary>
        /// <param name="beAxis">軸の情報</param>
        /// <param name="pastComparisonList">比較財務諸表の明細情報</param>
        /// <param name="is0Yen">0円を表示するか</param>
        /// <param name="collationType">データベースの照合順序の形式</param>
        /// <param name="shirinkDictionary">比較財務諸表明細画面の計算行の編集情報とその他の軸情報からの該当の行レイアウトIDのペア情報</param>
        internal static bool IsRemove(BETrialBalanceAxis beAxis, List<BETrialBalancePastComparison> pastComparisonList, bool is0Yen, DatabaseCollationType collationType, Dictionary<int, bool> shirinkDictionary)
        {
            // An axis whose parent layout was shrunk is removed first, whatever its type and
            // regardless of is0Yen.
            if (beAxis != null
                && beAxis.ParentId != 0
                && shirinkDictionary.ContainsKey(beAxis.ParentId))
            {
                return true;
            }

            //軸の情報と明細情報の該当の項目を取得する
            BETrialBalancePastComparison beDetailed = null;

            switch (beAxis.DisplayItemType)
            {
                // An account axis is kept in zero-yen mode. Otherwise it is removed when no detail
                // row has the same layout and account.
                case DisplayItemType.Kmk:

                    //全項目金額表示した場合、削除しない
                    if (is0Yen) return false;

                    //出力項目にない項目は削除する
                    beDetailed = pastComparisonList.Find(pastComparison => pastComparison.LayoutId == beAxis.LayoutId
                                                                        && pastComparison.KmkId == beAxis.Kmk.Id);
                    return (beDetailed == null);

                // A calc axis is matched to its detail row by layout, insert-position code under
                // the collation, and order number.
                case DisplayItemType.Calc:

                    //全項目金額表示した場合、削除しない
                    if (is0Yen) return false;

                    //出力項目にない項目は削除する
                    beDetailed = pastComparisonList.Find(pastComparison => pastComparison.LayoutId == beAxis.LayoutId
                        && StringTool.Equals(pastComparison.InsertPositionKmkCode, beAxis.InsertPositionKmkCode, collationType)
                        && pastComparison.OrderNumber == beAxis.OrderNumber);

                    // No matching detail row means the calc row was never built, so the axis goes.
                    if (beDetailed == null) return true;

                    //計算行の項目金額がnullの場合は削除する
                    if (beDetailed.ItemDictionary == null) return true;

                    return false;

                // This case depends only on the axis's Deletable flag and ignores is0Yen.
                case DisplayItemType.KisyuYearComp:

                    //存在しない科目の明細の行は削除する。
                    return beAxis.Deletable;

                // Any other display type is always kept.
                default:
                    return false;
            }

        }

        /// <summary>
        /// 構成比と対前比較を設定します
        /// </summary>
        /// <param name="pastComparisonList">比較財務諸表明細情報</param>
        /// <param name="yearColumnTypeList">年の欄の種類</param>
        /// <param name="axisList">軸情報</param>
        /// <param name="is5Periods">5期比較印刷かを表すフラグ</param>
        private void SetRatio(List<BETrialBalancePastComparison> pastComparisonList, List<YearColumnType> yearColumnTypeList, List<BETrialBalanceAxis> axisList, bool is5Periods)
        {
            // Only account rows and calc rows receive ratios; all other row types are left
            // untouched.
            pastComparisonList.ForEach(pastComparison =>
            {
                //区分が通常と計算行以外は何もしない
                if (pastComparison.DisplayItemType != DisplayItemType.Kmk
                    && pastComparison.DisplayItemType != DisplayItemType.Calc)
                    return;

                BETrialBalanceAxis baseAxis = null;

                //構成比の分母となるBE.TrialBalanceAxisを取得する
                switch (pastComparison.DisplayItemType)
                {
                    case DisplayItemType.Kmk:
                        // For account rows the denominator axis is found by layout and account ID.
                        baseAxis = axisList.Find(axis => axis.LayoutId == pastComparison.LayoutId
                                                          && axis.DisplayItemType == DisplayItemType.Kmk
                                                          && axis.Kmk.Id == pastComparison.KmkId);
                        break;

                    case DisplayItemType.Calc:
                        // For calc rows the denominator axis is found by layout and order number.
                        baseAxis = axisList.Find(axis => axis.LayoutId == pastComparison.LayoutId
                                                          && axis.DisplayItemType == DisplayItemType.Calc
                                                          && axis.OrderNumber == pastComparison.OrderNumber);
                        break;
                    default:
                        return;
                }

                //構成比で割印に指定されている行レイアウトIDを取得する
                BETrialBalancePastComparison basePastComparison =
                pastComparisonList.Find(targetPastComparison =>
                                                        targetPastComparison.DisplayItemType == DisplayItemType.Calc
                                                        && targetPastComparison.LayoutId == baseAxis.ComponentRatioDivId
                                                        && targetPastComparison.OrderNumber == 0);

                // The denominator row is the calc row whose layout equals the axis's
                // ComponentRatioDivId and whose order number is 0. It may be null, and
                // CalcCompositionRatio then yields 0.
                yearColumnTypeList.ForEach(yearColumnType =>
                {

                    BETrialBalancePastComparisonItem item = null;
                    pastComparison.ItemDictionary.TryGetValue(yearColumnType, out item);
                    // Columns the row has no item for are skipped.
                    if (item == null)
                    {
                        return;
                    }

                    // Both values are computed for every present column, including Difference and
                    // Ratio, where the composition ratio always comes out as 0.
                    item.CompositionRatio = CalcCompositionRatio(pastComparison, basePastComparison, yearColumnType);

                    item.YearToYearComparison = CalcYearToYearComparison(pastComparison, yearColumnType, is5Periods);
                });
            });


        }


        /// <summary>
        /// Expresses this row's amount for one column as a percentage of the denominator row's
        /// amount for the same column, rounded through Tool.RoundOff with 2. Example: target 250
        /// and base 1000 give 250 * 100 / 1000 = 25.
        /// </summary>
        private decimal CalcCompositionRatio(BETrialBalancePastComparison targetPastComparison, BETrialBalancePastComparison basePastComparison, YearColumnType yearColumnType)
        {
            decimal returnValue;

            //明細情報「対象勘定科目」項目の額を対象行レイアウトIDの明細情報「対象勘定科目」項目の額で割る(％は小数第二位を四捨五入)

            //年の欄の種類が差引前期比の場合と対象の明細情報がない場合は何もしない
            if (yearColumnType == YearColumnType.Difference ||
                yearColumnType == YearColumnType.Ratio ||
                basePastComparison == null)
            {
                // The derived columns and a missing denominator row both give 0.
                return 0;
            }

            BETrialBalancePastComparisonItem basePastComparisonItem = null;
            BETrialBalancePastComparisonItem targetPastComparisonItem = null;

            //対象の明細情報の各年の欄の種類の情報を取得する
            basePastComparison.ItemDictionary.TryGetValue(yearColumnType, out basePastComparisonItem);
            targetPastComparison.ItemDictionary.TryGetValue(yearColumnType, out targetPastComparisonItem);

            //対象行の明細情報が取得できない、または、分母が0の場合は構成比は0表示
            if (basePastComparisonItem == null
                || basePastComparisonItem.Money == decimal.Zero)
            {
                // A missing or zero denominator gives 0 instead of dividing.
                returnValue = 0;
            }
            else
            {
                returnValue = Tool.RoundOff(targetPastComparisonItem.Money * 100 / basePastComparisonItem.Money, 2);
            }

            return returnValue;
        }

        /// <summary>
        /// 対象の比較財務諸表の明細行の情報の対前比較%を計算します
        /// </summary>
        /// <param name="targetPastComparison">対象の比較財務諸表の明細行の情報</param>、
        /// <param name="yearColumnType">年の欄の種類</param>
        /// <param name="is5Periods">5期比較印刷か</param>
        private decimal CalcYearToYearComparison(BETrialBalancePastComparison targetPastComparison, YearColumnType yearColumnType, bool is5Periods)
        {
            // Difference and Ratio get a rate of change between two fixed columns. Each plain
            // column gets its amount as a percentage of the next older column.
            decimal returnValue = new decimal();

            //差引前期比は対象の2期の増減率を算出する
            if (yearColumnType == YearColumnType.Difference ||
                yearColumnType == YearColumnType.Ratio)
            {
                BETrialBalancePastComparisonItem baseItem = null;
                BETrialBalancePastComparisonItem attentionItem = null;

                //基盤となる項目条件を設定する
                YearColumnType basePastComparisonItemColumn;
                YearColumnType attentionPastComparisonItemColumn;

                //差引前期比(円)と差引前期比(%)で、対前比較を算出する欄が異なる
                if (yearColumnType == YearColumnType.Difference)
                {
                    // Difference compares period 4 with period 3, and Ratio
                    // compares period 3 with period 2. The attention column is the one used as the
                    // denominator.
                    basePastComparisonItemColumn = YearColumnType.Current;
                    attentionPastComparisonItemColumn = YearColumnType.Before1;
                }
                else
                {
                    // For the Ratio column, Before1 is compared against Before2.
                    basePastComparisonItemColumn = YearColumnType.Before1;
                    attentionPastComparisonItemColumn = YearColumnType.Before2;
                }

                //土台となるデータを取得
                targetPastComparison.ItemDictionary.TryGetValue(basePastComparisonItemColumn, out baseItem);

                //比較するデータを取得
                targetPastComparison.ItemDictionary.TryGetValue(attentionPastComparisonItemColumn, out attentionItem);

                //分母がゼロならば算出しない
                if (attentionItem.Money == decimal.Zero)
                {
                    // With a zero denominator the result is the newer amount itself, rounded, not
                    // a percentage. Example: Current 300 against Before1 0 gives 300.
                    returnValue = Tool.RoundOff(baseItem.Money, 2);
                }
                else
                {
                    // The absolute value in the denominator keeps the sign tied to the direction
                    // of change. Example: 120 against 100 gives 20, and 120 against -100 gives
                    // (120 + 100) * 100 / 100 = 220.
                    returnValue = Tool.RoundOff((baseItem.Money - attentionItem.Money) * 100 / Math.Abs(attentionItem.Money), 2);
                }
            }

            //比較の基準となる最後の欄は対前比較を算出しない
            else if ((is5Periods && yearColumnType == YearColumnType.Before4)
                    || (!is5Periods && yearColumnType == YearColumnType.Before2))
            {
                // The oldest column has nothing to compare with. That column is Before4 with five
                // periods and Before2 otherwise.
                returnValue = 0;
            }
            else
            {
                BETrialBalancePastComparisonItem baseItem = null;
                BETrialBalancePastComparisonItem attentionItem = null;

                YearColumnType baseYearColumn;
                // Each column is compared with the next column in the chain: 4 with 3, 3 with 2, 2
                // with 1, and 1 with Before4. Any other column type throws.
                switch (yearColumnType)
                {
                    case YearColumnType.Current:
                        baseYearColumn = YearColumnType.Before1;
                        break;
                    case YearColumnType.Before1:
                        baseYearColumn = YearColumnType.Before2;
                        break;
                    case YearColumnType.Before2:
                        baseYearColumn = YearColumnType.Before3;
                        break;
                    case YearColumnType.Before3:
                        baseYearColumn = YearColumnType.Before4;
                        break;
                    default:
                        // Reached only by a column type not listed in this switch.
                        throw new TormetoException();
                }

                // baseItem holds the older column and attentionItem the column being computed.
                targetPastComparison.ItemDictionary.TryGetValue(baseYearColumn, out baseItem);
                targetPastComparison.ItemDictionary.TryGetValue(yearColumnType, out attentionItem);

                // A zero amount on either side gives 0.
                if (baseItem.Money == decimal.Zero || attentionItem.Money == decimal.Zero)
                {
                    returnValue = 0;
                }
                else
                {
                    // Unlike the branch above, this is a level ratio rather than a change rate.
                    // Example: 120 against 100 gives 120, not 20.
                    returnValue = Tool.RoundOff(attentionItem.Money * 100 / baseItem.Money, 2);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// ロック行の内容をする形に整えます
        /// </summary>
        /// <param name="pastComparisonList">比較財務諸表の明細情報</param>
        private void FormatLockRow(List<BETrialBalancePastComparison> pastComparisonList)
        {
            // Only account rows and calc rows are blanked; other row types keep their contents.
            pastComparisonList.ForEach(pastComparison =>
            {
                if (pastComparison.DisplayItemType != DisplayItemType.Kmk
                && pastComparison.DisplayItemType != DisplayItemType.Calc)
                    return;

                //ロック行の名称、及び金額を何も表示しない。
                if (pastComparison.Lock)
                {
                    // The name is cleared and the dictionary set to null, so the row prints empty.
                    // SetRatio and IsRemove both read ItemDictionary, so the null also affects
                    // them.
                    pastComparison.ItemName = string.Empty;
                    pastComparison.ItemDictionary = null;
                }
            });
        }


        //                ------------------------------------------
        //                For Auto Calculation (Common Area) --- END
        //                ------------------------------------------

        /// <summary>
        /// 紙の種類ごとに明細情報を振り分けます
        /// </summary>
        /// <param name="result">比較財務諸表の戻り値情報</param>
        /// <param name="axisList">軸情報</param>
        /// <param name="pastComparisonList">比較財務諸表の明細情報</param>
        /// <param name="isProductionCostKmkMode">製造原価科目モードか</param>
        /// <param name="paperTypeList">紙の種類リスト</param>
        /// <param name="sheetTypeFlags">出力する帳票の種類</param>
        private void SetPaper(BITrialBalancePastComparisonResult result, List<BETrialBalanceAxis> axisList, List<BETrialBalancePastComparison> pastComparisonList, bool isProductionCostKmkMode, List<PaperType> paperTypeList, OutputSheetTypeFlags sheetTypeFlags)
        {
            // selectedAxisList is shared across iterations and reassigned for each paper type that
            // is handled.
            List<BETrialBalanceAxis> selectedAxisList = null;

            paperTypeList.ForEach(paperType =>
            {
                switch (paperType)
                {
                    // The BS list is filled whenever BS is requested. A detail row belongs to a
                    // paper when any axis of that paper has the same layout ID.
                    case PaperType.BSType01:
                        selectedAxisList = axisList.FindAll(axis => axis.PaperType == paperType);
                        result.BSList = pastComparisonList.FindAll(monthly => selectedAxisList.Exists(selectedAxis => selectedAxis.LayoutId == monthly.LayoutId));
                        break;

                    // The PL list is filled only when the Normal sheet flag is set.
                    case PaperType.PLType01:
                        if ((sheetTypeFlags & OutputSheetTypeFlags.Normal) == OutputSheetTypeFlags.Normal)
                        {
                            selectedAxisList = axisList.FindAll(axis => axis.PaperType == paperType);
                            result.PLList = pastComparisonList.FindAll(monthly => selectedAxisList.Exists(selectedAxis => selectedAxis.LayoutId == monthly.LayoutId));
                        }
                        break;

                    // The CR list needs both production-cost account mode and the
                    // ExceptProductionCost flag.
                    case PaperType.CRType01:
                        if (isProductionCostKmkMode
                            && (sheetTypeFlags & OutputSheetTypeFlags.ExceptProductionCost) == OutputSheetTypeFlags.ExceptProductionCost)
                        {
                            selectedAxisList = axisList.FindAll(axis => axis.PaperType == paperType);
                            result.CRList = pastComparisonList.FindAll(monthly => selectedAxisList.Exists(selectedAxis => selectedAxis.LayoutId == monthly.LayoutId));
                        }
                        break;

                    default:
                        // Returning from the lambda skips an unknown paper type and moves on to
                        // the next one.
                        return;
                }
            });
        }

        /// <summary>
        /// 部門の科目リスト情報を取得します
        /// </summary>
        /// <param name="buOutputCondition">部門の出力条件</param>
        /// <param name="beCondition">財務諸表の条件</param>
        /// <param name="beXComp">会社補助情報</param>
        /// <param name="pastCompTermList">比較期間リスト</param>
        /// <param name="yearColumnTypeList">年の欄の種類リスト</param>
        /// <param name="isBuTrialBalancePastComparison">部門の比較財務諸表か</param>
        /// <returns>部門の科目ID辞書List</returns>
        private List<BEOutputCandidate> CreateOutputCandidateList(BuOutputCondition buOutputCondition, BEAccCondition beCondition, BEXComp beXComp, List<BEPastCompTerm> pastCompTermList, List<YearColumnType> yearColumnTypeList, bool isBuTrialBalancePastComparison)
        {
            // Collects one candidate per department entry that passes the group and balance
            // checks, in BuIdList order.
            List<BEOutputCandidate> outputCandidateList = new List<BEOutputCandidate>();

            //ピンポイント部門出力の場合部門条件を整然にする
            if (buOutputCondition.SelectType == SelectType.PinpointBu)
            {
                //ピンポイント部門のリストを削除する
                buOutputCondition.BuIdList.Clear();

                //ピンポイント部門出力の場合修正
                //指定された部門のみを出力するリストを作成する
                buOutputCondition.BuIdList.Add(new BuCondition() { BuId = 0, BuGroup = null, IsGroup = false });
            }

            //部門登録：900　共通でもいいかもしれないが一応部門モードの時だけ処理します
            Dictionary<int, BEBuGroup> beBuGroups = BCReportTool.LoadBuGroup(900, buOutputCondition);


            // In pinpoint mode the caller's BuIdList has already been replaced by a single
            // non-group entry with BuId 0.
            buOutputCondition.BuIdList.ForEach(buCondition =>
            {
                BEBuGroup beBuGroup = null;
                // A group entry is skipped when its group was not loaded or expands to no
                // departments.
                if (buCondition.IsGroup)
                {
                    if (!beBuGroups.ContainsKey(buCondition.BuId)) return;

                    beBuGroup = beBuGroups[buCondition.BuId];
                    if (beBuGroup.ExpandIdList.Count == 0) return;
                }

                //0円を全部表示しない
                if (!beCondition.OtherCondition.Is0Yen
                    && !yearColumnTypeList.Exists(yearColumnType =>
                    {
                        //年の欄の種類が差引前期比月(円)または差引前期比金額(%)の場合は、液残高を抽出しない
                        if (yearColumnType == YearColumnType.Difference ||
                            yearColumnType == YearColumnType.Ratio)
                            return false;

                        //比較月の期間を作成する
                        PeriodDate periodDate = CreateCalcDate(beCondition, beXComp, pastCompTermList, yearColumnType);

                        //開始月と終了月がなかった場合はスルー
                        if (periodDate.DateFrom == 0 || periodDate.DateTo == 0) return false;

                        //条件を生成時の画面内部計算用で作成
                        BEZanCalcCondition zanteisanOrMonthlyCondition = CreateZanCalcCondition(beCondition, periodDate, yearColumnType, (CalcWayForZanCalc.Balance));
                        //部門管理時は現在の部門条件を指定する
                        zanteisanOrMonthlyCondition.BuCondition = buCondition;
                        //グループだった場合はグループ情報も渡す
                        if (buCondition.IsGroup) zanteisanOrMonthlyCondition.BuCondition.BuGroup = beBuGroup;

                        //残高が1個でも存在する場合は出力対象
                        if (ExiststZanMoney(zanteisanOrMonthlyCondition, beXComp.Comp)) return true;

                        #region 部門補助科目の補助先の科目IDだけを使い補助先科目を算出する。

                        //部門の比較財務諸表の場合は補助先科目のみで比較月の科目があるかを判定する。
                        if (!isBuTrialBalancePastComparison) return false;


                        //残高が0円で補助科目の際は、補助先にも該当の科目が存在しなければ終わり
                        //そもそも補助先科目は標準科目しか指定できないので、仮科目チェックは無い
                        BEZanCalcCondition zanteisanOrMonthlyTarget = CreateZanCalcCondition(beCondition, periodDate, yearColumnType, CalcWayForZanCalc.HojoKmkTarget);
                        // Reached only for a department comparison whose plain balance check found
                        // nothing. This condition shares the same buCondition object, which
                        // already had BuGroup set on it above, so it queries HojoKmkTarget with
                        // the same group.
                        zanteisanOrMonthlyTarget.BuCondition = buCondition;
                        // True here, or from the first check, stops Exists at this column and
                        // makes the department a candidate.
                        return ExiststZanMoney(zanteisanOrMonthlyTarget, beXComp.Comp);

                        #endregion
                    }))
                    return;

                //上記の条件にひっかかっていなければ、出力候補になる
                outputCandidateList.Add(new BEOutputCandidate() { Bu = buCondition });

            });

            // When Is0Yen is set, every entry that passed the group checks is returned. Otherwise
            // only entries with a balance in at least one plain column that has a valid period are
            // returned.
            return outputCandidateList;
        }

        /// <summary>
        /// 指定した科目範囲・科目グループの金額が存在するかを判定します
        /// </summary>
        /// <param name="zanCalcCondition">残高等計算条件</param>
        /// <param name="beComp">会社情報</param>
        /// <returns>存在するならTrue、それ以外はFalse</returns>
        private bool ExiststZanMoney(BEZanCalcCondition zanCalcCondition, BEComp beComp)
        {
            //ピンポイント科目の処理を判定する　借方もしくは貸方金額が存在する場合
            BusinessBoolResult ret = BCFactory.Instance.CreateBCZanCalcInternal().IsExist_Internal(zanCalcCondition, beComp);

            // An error status counts as having no balance, so that department is left out without
            // an exception.
            if (ret.Status == BusinessStatus.Error || !ret.BusinessValue)
                return false;

            return true;
        }

        //                ------------------------------------------
        //                For Pattern Strategy (Common Area) --- START
        //                ------------------------------------------

        /// <summary>
        /// 比較財務諸表の計算方法を表すStrategyクラスです
        /// </summary>
        private partial class BCTrialBalancePastComparisonNormal
        {
            /// <summary>
            /// The Normal strategy reports false here; derived strategies can override it.
            /// </summary>
            protected virtual bool ConsidersBuManageMode { get { return false; } }

            /// <summary>
            /// Identifies this strategy as the Normal calculation type; derived strategies can
            /// override it.
            /// </summary>
            protected virtual TrialBalancePastComparisonCalculateType CalculateType { get { return TrialBalancePastComparisonCalculateType.Normal; } }
        }
    }
}
