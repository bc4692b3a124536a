/*
 * Holds a Pattern number and a ByCache flag as a serializable condition for Kmk attribute groups;
 * it has no logic.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEKmkAttributeGroupCondition です。</summary>
    [Serializable]
    public class BEKmkAttributeGroupCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEKmkAttributeGroupCondition()
        {
        }

        #endregion

        #region プロパティ

        public bool ByCache { get; set; }
        public int Pattern { get; set; }

        #endregion
    }
}
