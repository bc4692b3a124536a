/*
 * Serializable condition with an id and an id list paired with a WhereQueryOperator. The list
 * starts empty, so it is never null unless replaced.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancingItemCondition です。</summary>
    [Serializable]
    public class BEFinancingItemCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancingItemCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        public List<int> IdCollection { get; set; } = new List<int>();
        public WhereQueryOperator IdOperator { get; set; }

        #endregion
    }
}
