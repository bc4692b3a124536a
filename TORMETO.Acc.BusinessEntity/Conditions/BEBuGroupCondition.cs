/*
 * Serializable condition with an id, an id list with its own WhereQueryOperator, and a cache flag.
 * The list is created empty, so it is never null unless replaced.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBuGroupCondition です。</summary>
    [Serializable]
    public class BEBuGroupCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBuGroupCondition()
        {
        }

        #endregion

        #region プロパティ

        public bool ByCache { get; set; }
        public int Id { get; set; }
        public List<int> IdCollection { get; set; } = new List<int>();
        public WhereQueryOperator IdOperator { get; set; }

        #endregion
    }
}
