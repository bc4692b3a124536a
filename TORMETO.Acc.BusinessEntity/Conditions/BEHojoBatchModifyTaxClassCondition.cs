/*
 * Pairs the IDs of the Hojo records to change with a TaxClassModifyInfo describing the change.
 * IdList has no initializer, so it is null until a caller sets it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEHojoBatchModifyTaxClassCondition です。</summary>
    [Serializable]
    public class BEHojoBatchModifyTaxClassCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEHojoBatchModifyTaxClassCondition()
        {
        }

        #endregion

        #region プロパティ

        public IEnumerable<int> IdList { get; set; }
        public TaxClassModifyInfo ModifyInfo { get; set; }

        #endregion
    }
}
