/*
 * Builds balance calculation conditions for the cash flow and financing reports from an accounting
 * condition. All three public methods go through Create. Create copies the end date, intervals,
 * journal class range, tax mode and department condition, and sets journal-plus-monthly
 * calculation for balance-managed items.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>FundsZanCalcConditionFactory の補助機能です。</summary>
    public static class FundsZanCalcConditionFactory
    {
        #region メソッド

        /// <summary>キャッシュ・フロー計算書（月次）の残高計算条件（期首から条件の終了日まで、月の区切りは条件の期間）を作ります。</summary>
        public static BEZanCalcCondition CashFlowMonthly(BEAccCondition accCondition, BEComp comp)
        {
            // Starts no earlier than the company start date, through Create's later-of-the-two
            // rule.
            return Create(accCondition, comp.StartDate);
        }

        /// <summary>キャッシュ・フロー計算書の残高計算条件（条件の期間の発生と開始日前の残高。期間では区切らない）を作ります。</summary>
        public static BEZanCalcCondition CashFlowStatement(BEAccCondition accCondition)
        {
            // Passing the condition's own start makes Create keep that start, and the emptied
            // interval list stops per-period aggregation.
            BEZanCalcCondition condition = Create(accCondition, accCondition.CalcDateFrom);
            condition.IntervalList = new List<PeriodDate>();
            return condition;
        }

        /// <summary>資金繰実績表の残高計算条件（期首から条件の終了日まで、月の区切りは条件の期間）を作ります。</summary>
        public static BEZanCalcCondition FinancingMonthly(BEAccCondition accCondition, BEComp comp)
        {
            return Create(accCondition, comp.StartDate);
        }

        /// <summary>開始日から条件の終了日までの、仕訳と月次の残高を科目・補助ごとに集計する条件を作ります（期間の指定があれば期間ごとに集計する）。</summary>
        private static BEZanCalcCondition Create(BEAccCondition accCondition, IntDate dateFrom)
        {
            return new BEZanCalcCondition
            {
                DataType = DataTypeForZanCalc.JournalBeforeCarriedForward,
                CalcWay = CalcWayForZanCalc.AccountingSystem,
                CalcTypes = CalcTypeForZanCalcFlags.JournalType | CalcTypeForZanCalcFlags.MonthlyType,
                CalcDateFrom = accCondition.CalcDateFrom > dateFrom ? accCondition.CalcDateFrom : dateFrom,
                CalcDateTo = accCondition.CalcDateTo,
                IntervalList = accCondition.IntervalList,
                JournalClassFrom = accCondition.JournalClassFrom,
                JournalClassTo = accCondition.JournalClassTo,
                IsInTax = accCondition.OtherCondition.IsInTax,
                BuCondition = accCondition.BuCondition,
                ManageClassTypes = ManageClassTypeFlags.Balance,
            };
        }

        #endregion
    }
}
