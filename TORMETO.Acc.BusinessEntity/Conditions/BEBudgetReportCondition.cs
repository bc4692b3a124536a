/*
 * Serializable report condition gathering a BuCondition, a budget type, two PeriodDate lists,
 * journal class bounds, flag enums and many bools. Clone returns the object produced by the base
 * CloneBySerializer, cast back to this type.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetReportCondition です。</summary>
    [Serializable]
    public class BEBudgetReportCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBudgetReportCondition()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Created eagerly, like the two lists, so a new instance has no null member among these
        /// three.
        /// </summary>
        public BuCondition BuCondition { get; set; } = new BuCondition();
        public BudgetType BudgetType { get; set; }
        public bool IgnoreEdit { get; set; }
        /// <summary>
        /// IntervalList and PreviousIntervalList are separate lists, each empty at construction.
        /// </summary>
        public List<PeriodDate> IntervalList { get; set; } = new List<PeriodDate>();
        public bool IsAddition { get; set; }
        public bool IsBu { get; set; }
        public bool IsCalcBuGroup { get; set; }
        public bool IsDateZan { get; set; }
        public bool IsInTax { get; set; }
        public bool IsOnlyKmkPastZan { get; set; }
        public bool IsPastZan { get; set; }
        public JournalClass JournalClassFrom { get; set; }
        public JournalClass JournalClassTo { get; set; }
        public ManageClassTypeFlags ManageClassType { get; set; }
        public List<PeriodDate> PreviousIntervalList { get; set; } = new List<PeriodDate>();
        public OutputSheetTypeFlags SheetTypeFlags { get; set; }
        public int TrialBalanceHeaderId { get; set; }

        #endregion

        #region メソッド

        public BEBudgetReportCondition Clone()
        {
            // The explicit cast throws InvalidCastException if the base method returns an object
            // of another type, and passes a null through as null.
            return (BEBudgetReportCondition)CloneBySerializer();
        }

        #endregion
    }
}
