/*
 * Pairs a SelectType with tax class ids for output selection; TaxClassIdList has no initializer,
 * so it is null until set.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TaxClassOutputCondition です。</summary>
    [Serializable]
    public class TaxClassOutputCondition : BusinessEntityBase
    {
        #region プロパティ

        public SelectType SelectType { get; set; }
        public IEnumerable<int> TaxClassIdList { get; set; }

        #endregion
    }
}
