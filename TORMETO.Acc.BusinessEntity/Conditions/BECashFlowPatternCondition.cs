/*
 * Serializable condition carrying only an integer Id, which is 0 until set; it has no operator or
 * list beside it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECashFlowPatternCondition です。</summary>
    [Serializable]
    public class BECashFlowPatternCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BECashFlowPatternCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }

        #endregion
    }
}
