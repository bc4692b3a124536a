/*
 * Builds cash flow statement rows from per-account balance records (BEZanCalc), using the layouts,
 * items and edits held in BECashFlowCalcCondition. Each public Execute method passes a list of
 * balance records to CreateRowList. CreateRowList walks the layouts in OrderNumber order. For each
 * itemize layout it adds one row per cash flow item, found through GetItemList and priced through
 * GetMoney. It keeps one running total that later total and cash rows read. The monthly method
 * calls CreateRowList once for the whole range and once per interval, then lines up the
 * per-interval amounts with the whole-range rows by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CashFlowCalculator の補助機能です。</summary>
    public static class CashFlowCalculator
    {
        #region メソッド

        /// <summary>
        /// キャッシュ・フロー計算書（月次）を計算します。残高は期間（IntervalList）ごとに集計されている（日付が期間の初日）ので、
        /// 行の金額は条件の期間全体（最初の期間の前残高と、すべての期間の発生）、金額の一覧は期間ごとの金額です。
        /// </summary>
        public static void ExecuteCfMonthly(BICashFlowMonthlyResult bICashFlowMonthlyResult, BECashFlowCalcCondition cashFlowCalcCondition)
        {
            List<PeriodDate> intervalList = cashFlowCalcCondition.AccCondition.IntervalList;
            // Records dated on the first interval keep their opening balance (ZenZanMoney), and
            // every other record has it set to zero, so the whole-range cash row counts opening
            // balances only once. Example: a cash account with records for two intervals, with
            // openings of 1,000 and 1,300, contributes 1,000 rather than 2,300. With no intervals,
            // every record is kept as it is.
            List<BEZanCalc> zanList = cashFlowCalcCondition.ZanCalc.Select(zan =>
            {
                if (intervalList.Count == 0 || zan.Date == intervalList[0].DateFrom)
                {
                    return zan;
                }
                BEZanCalc occur = zan.Clone();
                occur.ZenZanMoney = decimal.Zero;
                return occur;
            }).ToList();
            bICashFlowMonthlyResult.RowList = CreateRowList(cashFlowCalcCondition, zanList);
            foreach (PeriodDate interval in intervalList)
            {
                // Each interval reads the condition's ZanCalc, not zanList, so the interval's cash
                // row starts from that interval's own opening balance.
                List<BEFundsRow> intervalRowList = CreateRowList(cashFlowCalcCondition, cashFlowCalcCondition.ZanCalc.Where(zan => zan.Date == interval.DateFrom).ToList());
                // Index i lines up with the whole-range rows because CreateRowList takes its row
                // count and order from the layouts, items and edits, not from the balance records
                // passed in.
                for (int i = 0; i < intervalRowList.Count; i++)
                {
                    bICashFlowMonthlyResult.RowList[i].MoneyList.Add(intervalRowList[i].Money);
                }
            }
        }

        /// <summary>キャッシュ・フローパターン（ヘッダー、レイアウトに並ぶ項目、編集）を作ります。</summary>
        public static void ExecuteCfPattern(BusinessEntityWithLockResult<BECashFlowPattern> businessEntityWithLockResultBECashFlowPattern, BECashFlowCalcCondition cashFlowCalcCondition)
        {
            BECashFlowPattern pattern = new BECashFlowPattern { Header = cashFlowCalcCondition.Header, Edit = cashFlowCalcCondition.EditList };
            // Itemize layouts are taken in OrderNumber order, and each one appends every item of
            // its attribute, so two itemize layouts with the same attribute append the same items
            // twice.
            foreach (BECashFlowLayout layout in cashFlowCalcCondition.LayoutList.Where(item => item.DisplayItemType == FundsDisplayItemType.Itemize).OrderBy(item => item.OrderNumber))
            {
                pattern.Base.AddRange(GetItemList(cashFlowCalcCondition, layout.AttributeType));
            }
            businessEntityWithLockResultBECashFlowPattern.Target = pattern;
        }

        /// <summary>キャッシュ・フロー計算書を計算します。</summary>
        public static void ExecuteCfStatement(BICashFlowStatementResult bICashFlowStatementResult, BECashFlowCalcCondition cashFlowCalcCondition)
        {
            // Uses all balance records as given, with no interval split and no MoneyList entries.
            bICashFlowStatementResult.RowList = CreateRowList(cashFlowCalcCondition, cashFlowCalcCondition.ZanCalc);
        }

        #endregion

        #region 内部処理

        /// <summary>
        /// レイアウトの順に行を作ります。項目展開の行はレイアウトの属性（直接法・間接法）の項目ごとの増減額、合計の行はそれまでの増減額の合計、
        /// 資金の行は資金（現金及び現金同等物の項目を設定した科目）の期首残高にそれまでの増減額を足した額です。編集の名称変更（項目）と空行を反映します。
        /// </summary>
        private static List<BEFundsRow> CreateRowList(BECashFlowCalcCondition condition, List<BEZanCalc> zanList)
        {
            List<BEFundsRow> rowList = new List<BEFundsRow>();
            // Edits apply only when MargeWithEdit is set; otherwise the empty list means no
            // renames and no blank rows.
            List<BECashFlowEdit> editList = condition.MargeWithEdit ? condition.EditList : new List<BECashFlowEdit>();
            List<int> cashItemIdList = condition.ItemList.Where(IsCashItem).Select(item => item.Id).ToList();
            // A record counts as cash when its account's direct-method debit or credit item is a
            // cash item. Only the direct ids are checked, whatever the layout's attribute. These
            // records feed the cash row's opening balance and are left out of the itemized
            // amounts.
            List<BEZanCalc> cashZanList = zanList.Where(zan => zan.Kmk != null && (cashItemIdList.Contains(zan.Kmk.DrCfDirectId) || cashItemIdList.Contains(zan.Kmk.CrCfDirectId))).ToList();
            // One running total is shared by all layouts in order and is never reset, so a total
            // row shows the sum of every itemized amount above it, and the cash row adds that same
            // sum.
            decimal total = decimal.Zero;
            foreach (BECashFlowLayout layout in condition.LayoutList.OrderBy(item => item.OrderNumber))
            {
                // When several item renames target this layout, the last one in the edit list
                // wins; without one, the layout's own name is used.
                BECashFlowEdit rename = editList.LastOrDefault(edit => edit.CashFlowLayoutId == layout.Id && edit.EditItemType == CfEditItemType.Item);
                BEFundsRow row = new BEFundsRow { LayoutId = layout.Id, DisplayItemType = layout.DisplayItemType, Indent = layout.Indent, ItemName = rename != null ? rename.ItemName : layout.ItemName };
                switch (layout.DisplayItemType)
                {
                    case FundsDisplayItemType.Itemize:
                        foreach (BECashFlowItem item in GetItemList(condition, layout.AttributeType))
                        {
                            // Sums GetMoney over the non-cash records only; an item with no
                            // matching records still gets a row, with zero.
                            decimal money = zanList.Except(cashZanList).Sum(zan => GetMoney(zan, item.Id, layout.AttributeType));
                            rowList.Add(new BEFundsRow { LayoutId = layout.Id, DisplayItemType = layout.DisplayItemType, Indent = layout.Indent, ItemId = item.Id, ItemName = item.Name, Money = money });
                            total += money;
                        }
                        // An itemize layout emits only its item rows, not a row of its own.
                        row = null;
                        break;
                    case FundsDisplayItemType.Total:
                        row.Money = total;
                        break;
                    case FundsDisplayItemType.Cash:
                        // Opening balances of the cash accounts, negated for credit-side accounts,
                        // plus the running total. Example: a debit-side cash opening of 1,000 and
                        // an itemized sum of 250 give 1,250.
                        row.Money = cashZanList.Sum(zan => zan.Kmk.DrCrMode == DrCrMode.Cr ? -zan.ZenZanMoney : zan.ZenZanMoney) + total;
                        break;
                }
                // Display types other than itemize, total and cash still add their row, with Money
                // left at its default.
                if (row != null)
                {
                    rowList.Add(row);
                }
                // Blank rows come after the layout's own row or item rows, in the edits'
                // OrderNumber order.
                foreach (BECashFlowEdit blank in editList.Where(edit => edit.CashFlowLayoutId == layout.Id && edit.EditItemType == CfEditItemType.Blank).OrderBy(edit => edit.OrderNumber))
                {
                    rowList.Add(new BEFundsRow { LayoutId = layout.Id, DisplayItemType = FundsDisplayItemType.InputFreeRow, ItemName = blank.ItemName });
                }
            }
            return rowList;
        }

        /// <summary>属性（直接法・間接法）の項目（資金の項目を除く）をコード順に返します。</summary>
        private static IEnumerable<BECashFlowItem> GetItemList(BECashFlowCalcCondition condition, CfAttributeType attributeType)
        {
            // Ordinal ordering compares character codes, so code A10 sorts before A2.
            return condition.ItemList.Where(item => item.AttributeType == attributeType && !IsCashItem(item)).OrderBy(item => item.Code, StringComparer.Ordinal);
        }

        /// <summary>現金及び現金同等物（資金）の項目かどうか</summary>
        private static bool IsCashItem(BECashFlowItem item)
        {
            return item.UniqueItemType == CfUniqueItemType.CashPackET || item.UniqueItemType == CfUniqueItemType.DemandDepositPackET;
        }

        /// <summary>
        /// 科目の残高の発生のうち、項目に結び付いた分の資金の増減額（貸方の発生は増加、借方の発生は減少）。
        /// 間接法では損益の項目を設定した科目は貸借とも損益の項目、それ以外は借方・貸方の項目に結び付きます。
        /// </summary>
        private static decimal GetMoney(BEZanCalc zan, int itemId, CfAttributeType attributeType)
        {
            BEKmk kmk = zan.Kmk;
            if (kmk == null)
            {
                return decimal.Zero;
            }
            // The direct method uses the account's direct debit and credit items. The indirect
            // method uses PlCfIndirectId for both sides when it is not zero, and otherwise the
            // indirect debit and credit items.
            int drItemId = attributeType == CfAttributeType.Direct ? kmk.DrCfDirectId : (kmk.PlCfIndirectId != 0 ? kmk.PlCfIndirectId : kmk.DrCfIndirectId);
            int crItemId = attributeType == CfAttributeType.Direct ? kmk.CrCfDirectId : (kmk.PlCfIndirectId != 0 ? kmk.PlCfIndirectId : kmk.CrCfIndirectId);
            // A credit amount counts as an increase and a debit amount as a decrease, each only
            // when its side maps to itemId. Example: credit 500 and debit 200 on an account whose
            // two sides both map to the item give 300; if only the debit side maps, the result is
            // -200.
            return (crItemId == itemId ? zan.CrMoney : decimal.Zero) - (drItemId == itemId ? zan.DrMoney : decimal.Zero);
        }

        #endregion
    }
}
