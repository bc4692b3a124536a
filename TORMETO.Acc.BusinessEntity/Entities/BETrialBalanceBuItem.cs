/*
 * One column cell of a Bu trial balance row: the column number, its amount and a ratio, all of
 * them only stored here.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalanceBuItem です。</summary>
    [Serializable]
    public class BETrialBalanceBuItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BETrialBalanceBuItem()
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
