/*
 * Builds cash receipts and payments rows from balance records, using the financing layouts, items
 * and edits in BEFinancingCalcCondition. Both public methods take the item order from GetItemList.
 * ExecuteFnMonthly calls CreateRowList once for the whole range and again for each interval, then
 * appends each interval's amounts to the matching whole-range row by index. No opening balances
 * are read, so no record needs changing before the whole-range pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>FinancingCalculator の補助機能です。</summary>
    public static class FinancingCalculator
    {
        #region メソッド

        /// <summary>
        /// 資金繰実績表を計算します。残高は期間（IntervalList）ごとに集計されている（日付が期間の初日）ので、
        /// 行の金額は条件の期間全体の収支、金額の一覧は期間ごとの収支です。
        /// </summary>
        public static void ExecuteFnMonthly(BIFinancingMonthlyResult bIFinancingMonthlyResult, BEFinancingCalcCondition financingCalcCondition)
        {
            bIFinancingMonthlyResult.RowList = CreateRowList(financingCalcCondition, financingCalcCondition.ZanCalc);
            foreach (PeriodDate interval in financingCalcCondition.AccCondition.IntervalList)
            {
                List<BEFundsRow> intervalRowList = CreateRowList(financingCalcCondition, financingCalcCondition.ZanCalc.Where(zan => zan.Date == interval.DateFrom).ToList());
                // Row counts match across calls because they depend only on the layouts, items and
                // edits, not on the records passed in.
                for (int i = 0; i < intervalRowList.Count; i++)
                {
                    bIFinancingMonthlyResult.RowList[i].MoneyList.Add(intervalRowList[i].Money);
                }
            }
        }

        /// <summary>
        /// レイアウトの順に行を作ります。項目展開の行は資金繰項目ごとの収支（項目を設定した科目の貸方の発生は収入、借方の発生は支出）、
        /// 合計の行はそれまでの収支の合計です。編集の名称変更とレイアウト挿入（行）を反映します。
        /// </summary>
        private static List<BEFundsRow> CreateRowList(BEFinancingCalcCondition financingCalcCondition, List<BEZanCalc> zanList)
        {
            List<BEFundsRow> rowList = new List<BEFundsRow>();
            List<BEFinancingEdit> editList = financingCalcCondition.EditList;
            decimal total = decimal.Zero;
            // Layouts are ordered by Id here, not by an order number.
            foreach (BEFinancingLayout layout in financingCalcCondition.LayoutList.OrderBy(item => item.Id))
            {
                BEFinancingEdit rename = editList.LastOrDefault(edit => edit.FinancingLayoutId == layout.Id && edit.EditItemType == CfEditItemType.Name);
                // Without a name edit the row name is empty; the layout's own name is not used.
                BEFundsRow row = new BEFundsRow { LayoutId = layout.Id, DisplayItemType = layout.DisplayItemType, ItemName = rename != null ? rename.ItemName : string.Empty };
                if (layout.DisplayItemType == FundsDisplayItemType.Itemize)
                {
                    foreach (BEFinancingItem item in GetItemList(financingCalcCondition))
                    {
                        // Records without an account are skipped. Credit amounts on accounts whose
                        // credit item is this item count as receipts, and debit amounts on
                        // accounts whose debit item is this item count as payments. Example:
                        // credit 800 and debit 300 give 500.
                        decimal money = zanList.Where(zan => zan.Kmk != null).Sum(zan =>
                            (zan.Kmk.CrFinancingId == item.Id ? zan.CrMoney : decimal.Zero) - (zan.Kmk.DrFinancingId == item.Id ? zan.DrMoney : decimal.Zero));
                        rowList.Add(new BEFundsRow { LayoutId = layout.Id, DisplayItemType = layout.DisplayItemType, ItemId = item.Id, ItemName = item.Name, Money = money });
                        // One running total covers all itemize layouts, is never reset, and is
                        // read by every later total row.
                        total += money;
                    }
                    row = null;
                }
                else if (layout.DisplayItemType == FundsDisplayItemType.Total)
                {
                    row.Money = total;
                }
                // Layout types other than itemize and total keep their row, with Money left at its
                // default.
                if (row != null)
                {
                    rowList.Add(row);
                }
                // Edits of type Layout become free input rows after this layout's rows, in
                // OrderNumber order; every edit applies, with no merge switch.
                foreach (BEFinancingEdit blank in editList.Where(edit => edit.FinancingLayoutId == layout.Id && edit.EditItemType == CfEditItemType.Layout).OrderBy(edit => edit.OrderNumber))
                {
                    rowList.Add(new BEFundsRow { LayoutId = layout.Id, DisplayItemType = FundsDisplayItemType.InputFreeRow, ItemName = blank.ItemName });
                }
            }
            return rowList;
        }

        /// <summary>資金繰パターン（ヘッダー、レイアウトに並ぶ資金繰項目、編集）を作ります。</summary>
        public static void ExecuteFnPattern(BusinessEntityWithLockResult<BEFinancingPattern> businessEntityWithLockResultBEFinancingPattern, BEFinancingCalcCondition financingCalcCondition)
        {
            BEFinancingPattern pattern = new BEFinancingPattern { Header = financingCalcCondition.Header, Edit = financingCalcCondition.EditList };
            // The layout only decides how many times the full item list is appended, which is once
            // per itemize layout.
            foreach (BEFinancingLayout layout in financingCalcCondition.LayoutList.Where(item => item.DisplayItemType == FundsDisplayItemType.Itemize))
            {
                pattern.Base.AddRange(GetItemList(financingCalcCondition));
            }
            businessEntityWithLockResultBEFinancingPattern.Target = pattern;
        }

        #endregion

        #region 内部処理

        /// <summary>資金繰項目をコード順に返します。</summary>
        private static IEnumerable<BEFinancingItem> GetItemList(BEFinancingCalcCondition condition)
        {
            // Ordinal code order, the same order that CreateRowList uses for its item rows.
            return condition.ItemList.OrderBy(item => item.Code, StringComparer.Ordinal);
        }

        #endregion
    }
}
