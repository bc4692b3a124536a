/*
 * Money and tax money for a single month of a past balance report row, tagged with the month
 * number and tax calculation mode. CalcLine overwrites both amounts on Line and Total rows.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEPastZanMonthlyItem です。</summary>
    [Serializable]
    public class BEPastZanMonthlyItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BEPastZanMonthlyItem()
        {
        }

        #endregion

        #region プロパティ

        public decimal Money { get; set; }
        public int Month { get; set; }
        public TaxCalcMode TaxCalcMode { get; set; }
        public decimal TaxMoney { get; set; }

        #endregion
    }
}
