/*
 * Serializable money row keyed by KmkId and HojoId, holding DrMoney, CrMoney, Zan, ZenZan and
 * Ratio as decimals, so totals stay exact in base ten.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalanceHojo です。</summary>
    [Serializable]
    public class BETrialBalanceHojo : BusinessEntityBase
    {
        #region コンストラクタ

        public BETrialBalanceHojo()
        {
        }

        #endregion

        #region プロパティ

        public decimal CrMoney { get; set; }
        public decimal DrMoney { get; set; }
        public int HojoId { get; set; }
        public int KmkId { get; set; }
        /// <summary>
        /// Ratio has no scale or range fixed here, so what it means is decided by the code that
        /// fills it.
        /// </summary>
        public decimal Ratio { get; set; }
        public decimal Zan { get; set; }
        public decimal ZenZan { get; set; }

        #endregion
    }
}
