/*
 * Serializable monthly breakdown for one Kmk and BuId: beginning balances, a list of period totals
 * and an ending total.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEZanCalcMonthlyOccur です。</summary>
    [Serializable]
    public class BEZanCalcMonthlyOccur : BusinessEntityBase
    {
        #region コンストラクタ

        public BEZanCalcMonthlyOccur()
        {
        }

        #endregion

        #region プロパティ

        public decimal BeginningBalanceMoney { get; set; }
        public decimal BeginningBalanceTaxMoney { get; set; }
        public int BuId { get; set; }
        /// <summary>
        /// Holds a BEZanCalcMoney rather than a decimal and is null until set, while OccurMoney
        /// starts as an empty list.
        /// </summary>
        public BEZanCalcMoney EndingBalanceMoney { get; set; }
        public int KmkId { get; set; }
        public List<BEZanCalcMoney> OccurMoney { get; set; } = new List<BEZanCalcMoney>();

        #endregion
    }
}
