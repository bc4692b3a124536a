/*
 * Same shape as the allocation basis condition: an Id, an IdCollection created empty, and an
 * IdOperator of type WhereQueryOperator, serializable and without logic of its own.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAllocationCalculatedItemCondition です。</summary>
    [Serializable]
    public class BEAllocationCalculatedItemCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEAllocationCalculatedItemCondition()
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
