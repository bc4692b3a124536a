/*
 * Bundles the boolean switches of a report condition, kept in BEAccCondition.OtherCondition, where
 * a fresh instance is created for each new BEAccCondition. Every property defaults to false, so a
 * new instance has all switches off. Unlike its neighbors, it declares no constructor and relies
 * on the implicit parameterless one; it is marked Serializable like the parent.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>帳票条件のその他の条件です（BEAccCondition.OtherCondition）。</summary>
    [Serializable]
    public class BEAccOtherCondition : BusinessEntityBase
    {
        #region プロパティ

        public bool Is0ForeignCurrency { get; set; }
        public bool Is0Yen { get; set; }
        public bool Is5Periods { get; set; }
        public bool IsAmountExceptTaxClassCode00 { get; set; }
        public bool IsAnnotation { get; set; }
        public bool IsCalcBSPrePeriodAtEndDate { get; set; }
        public bool IsContrast { get; set; }
        public bool IsCurProfit { get; set; }
        public bool IsDelLine { get; set; }
        public bool IsEvaluation { get; set; }
        public bool IsExchangedBsKmkTotal { get; set; }
        public bool IsIncludeOtherIncome { get; set; }
        public bool IsInTax { get; set; }
        public bool IsJournal { get; set; }
        public bool IsJournalCountEnable { get; set; }
        public bool IsMonthlyInventory { get; set; }
        public bool IsOutputDifference { get; set; }
        public bool IsOutputMoneyLastOccurrenceMonthOnword { get; set; }
        public bool IsSeparatedShokuchi { get; set; }
        public bool IsWarrant { get; set; }
        public bool IsZan { get; set; }
        /// <summary>
        /// These last three names drop the Is prefix but are plain bool flags like the rest, also
        /// false by default.
        /// </summary>
        public bool IncludesJournalClassFromBegin { get; set; }
        public bool OutputsAlternateFund { get; set; }
        public bool OutputsMedicalCorporationBonds { get; set; }

        #endregion
    }
}
