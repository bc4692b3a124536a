/*
 * Serializable condition with an id and an id list paired with a WhereQueryOperator. The list is
 * created empty, so it is non-null unless replaced.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFeeClassCondition です。</summary>
    [Serializable]
    public class BEFeeClassCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFeeClassCondition()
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
