/*
 * Serializable condition with a single id and an id list paired with a WhereQueryOperator. The
 * list starts empty, so it is never null unless replaced.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECashFlowItemCondition です。</summary>
    [Serializable]
    public class BECashFlowItemCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BECashFlowItemCondition()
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
