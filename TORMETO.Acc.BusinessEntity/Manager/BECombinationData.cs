/*
 * Holds the money figures of one combination row: Cr and Dr amounts, each with a tax amount and an
 * Fc variant. The row is tied to a CombinationNumber, a KmkId, a ForeignCurrencyId, a JournalClass
 * and a ManageClass. It has no logic, so every amount starts at decimal zero until a caller sets
 * it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Manager
{
    /// <summary>BECombinationData です。</summary>
    [Serializable]
    public class BECombinationData : BusinessEntityBase
    {
        #region コンストラクタ

        public BECombinationData()
        {
        }

        #endregion

        #region プロパティ

        public int CombinationNumber { get; set; }
        /// <summary>
        /// The amounts are decimal rather than double, so sums of money keep exact cents and pick
        /// up no binary rounding error.
        /// </summary>
        public decimal CrFcMoney { get; set; }
        public decimal CrFcTaxMoney { get; set; }
        public decimal CrMoney { get; set; }
        public decimal CrTaxMoney { get; set; }
        public decimal DrFcMoney { get; set; }
        public decimal DrFcTaxMoney { get; set; }
        public decimal DrMoney { get; set; }
        public decimal DrTaxMoney { get; set; }
        public int ForeignCurrencyId { get; set; }
        public JournalClass JournalClass { get; set; }
        public int KmkId { get; set; }
        public ManageClass ManageClass { get; set; }

        #endregion
    }
}
