/*
 * One output candidate, combining a Bu condition with integer values for Kmk, Hojo, tax class,
 * foreign currency, cash flow item and financing item.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEOutputCandidate です。</summary>
    [Serializable]
    public class BEOutputCandidate : BusinessEntityBase
    {
        #region コンストラクタ

        public BEOutputCandidate()
        {
        }

        #endregion

        #region プロパティ

        public BuCondition Bu { get; set; }
        public int CashFlowItem { get; set; }
        public int FinancingItem { get; set; }
        public int ForeignCurrency { get; set; }
        public int Hojo { get; set; }
        public int Kmk { get; set; }
        public int TaxClass { get; set; }

        #endregion
    }
}
