/*
 * Serializable condition whose only member is an integer BuId, which defaults to 0; it has no
 * operator or id list beside it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECombinationKmkPatternCondition です。</summary>
    [Serializable]
    public class BECombinationKmkPatternCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BECombinationKmkPatternCondition()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }

        #endregion
    }
}
