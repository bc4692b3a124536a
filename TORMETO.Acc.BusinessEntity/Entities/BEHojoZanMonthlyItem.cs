/*
 * Holds one entry of a monthly list: a column number, a money amount and a ratio, all starting at
 * 0.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEHojoZanMonthlyItem です。</summary>
    [Serializable]
    public class BEHojoZanMonthlyItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BEHojoZanMonthlyItem()
        {
        }

        #endregion

        #region プロパティ

        public int ColumnNumber { get; set; }
        public decimal Money { get; set; }
        public decimal Ratio { get; set; }

        #endregion
    }
}
