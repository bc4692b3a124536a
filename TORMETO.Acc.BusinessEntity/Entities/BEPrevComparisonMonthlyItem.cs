/*
 * One amount cell of the prior-year comparison: the column number, this year's Money and last
 * year's PrevMoney, plus a Ratio that this class only stores and never computes.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEPrevComparisonMonthlyItem です。</summary>
    [Serializable]
    public class BEPrevComparisonMonthlyItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BEPrevComparisonMonthlyItem()
        {
        }

        #endregion

        #region プロパティ

        public int ColumnNumber { get; set; }
        public decimal Money { get; set; }
        public decimal PrevMoney { get; set; }
        public decimal Ratio { get; set; }

        #endregion
    }
}
