/*
 * Pairs the Kmk IDs to change with a TaxClassModifyInfo and a WithHojo flag. IdList has no
 * initializer, so it is null until a caller sets it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEKmkBatchModifyTaxClassCondition です。</summary>
    [Serializable]
    public class BEKmkBatchModifyTaxClassCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEKmkBatchModifyTaxClassCondition()
        {
        }

        #endregion

        #region プロパティ

        public IEnumerable<int> IdList { get; set; }
        public TaxClassModifyInfo ModifyInfo { get; set; }
        public bool WithHojo { get; set; }

        #endregion
    }
}
