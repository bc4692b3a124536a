/*
 * Holds an Id, an IdCollection that starts empty rather than null, and the WhereQueryOperator in
 * IdOperator, as a serializable data holder with no logic.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAllocationBasisCondition です。</summary>
    [Serializable]
    public class BEAllocationBasisCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEAllocationBasisCondition()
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
