/*
 * One tax report line for a Bu, Kmk and tax class. The money fields are nullable, so an amount
 * that was never set stays null and can be told apart from zero.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETaxReport です。</summary>
    [Serializable]
    public class BETaxReport : BusinessEntityBase
    {
        #region コンストラクタ

        public BETaxReport()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public int KmkId { get; set; }
        public bool Lock { get; set; }
        public decimal? PileTaxMoney { get; set; }
        public int TaxClassId { get; set; }
        public decimal? TaxExcludedMoney { get; set; }
        public decimal? TaxIncludedMoney { get; set; }
        public decimal? TaxMoney { get; set; }
        public DataType Type { get; set; }

        #endregion
    }
}
