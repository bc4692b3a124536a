/*
 * Serializable condition carrying only an Id, which is 0 until set; it adds no logic to
 * BusinessEntityBase.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAllocationPatternCondition です。</summary>
    [Serializable]
    public class BEAllocationPatternCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEAllocationPatternCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }

        #endregion
    }
}
