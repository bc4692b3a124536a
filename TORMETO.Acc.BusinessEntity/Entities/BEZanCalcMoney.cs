/*
 * Serializable money total for a date range, holding DrMoney, DrTaxMoney, CrMoney and CrTaxMoney.
 * Three constructors let callers set nothing, only the range, or the range together with all four
 * amounts.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEZanCalcMoney です。</summary>
    [Serializable]
    public class BEZanCalcMoney : BusinessEntityBase
    {
        #region コンストラクタ

        public BEZanCalcMoney()
        {
        }

        /// <summary>
        /// Sets only the range; the four amounts start at zero.
        /// </summary>
        public BEZanCalcMoney(IntDate dateFrom, IntDate dateTo)
        {
            this.DateFrom = dateFrom;
            this.DateTo = dateTo;
        }

        /// <summary>
        /// Runs the two-date constructor first and then sets the amounts. Example: (from, to, 1000,
        /// 80, 0, 0) gives DrMoney 1000, DrTaxMoney 80 and zero credits.
        /// </summary>
        public BEZanCalcMoney(IntDate dateFrom, IntDate dateTo, decimal drMoney, decimal drTaxMoney, decimal crMoney, decimal crTaxMoney)
            : this(dateFrom, dateTo)
        {
            this.DrMoney = drMoney;
            this.DrTaxMoney = drTaxMoney;
            this.CrMoney = crMoney;
            this.CrTaxMoney = crTaxMoney;
        }

        #endregion

        #region プロパティ

        public decimal CrMoney { get; set; }
        public decimal CrTaxMoney { get; set; }
        public decimal DrMoney { get; set; }
        public decimal DrTaxMoney { get; set; }
        /// <summary>集計期間（自）</summary>
        public IntDate DateFrom { get; set; }
        /// <summary>集計期間（至）</summary>
        public IntDate DateTo { get; set; }

        #endregion
    }
}
