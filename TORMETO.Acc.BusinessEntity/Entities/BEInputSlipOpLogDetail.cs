/*
 * Serializable log row recording, for one item on a given row number, its name and its old and new
 * values as strings; it has no behaviour beyond its properties.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEInputSlipOpLogDetail です。</summary>
    [Serializable]
    public class BEInputSlipOpLogDetail : BusinessEntityBase
    {
        #region コンストラクタ

        public BEInputSlipOpLogDetail()
        {
        }

        #endregion

        #region プロパティ

        public string ItemName { get; set; }
        public string NewValue { get; set; }
        public string OldValue { get; set; }
        public int RowNumber { get; set; }

        #endregion
    }
}
