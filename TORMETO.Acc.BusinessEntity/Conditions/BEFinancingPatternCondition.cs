/*
 * Serializable condition with only an integer Id, 0 until assigned, and no operator or list.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancingPatternCondition です。</summary>
    [Serializable]
    public class BEFinancingPatternCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancingPatternCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }

        #endregion
    }
}
