/*
 * Search condition for Kmk attributes by LinkNumber or Pattern, single or listed, each with an
 * operator, plus a ByCache flag. It has no logic.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEKmkAttributeCondition です。</summary>
    [Serializable]
    public class BEKmkAttributeCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEKmkAttributeCondition()
        {
        }

        #endregion

        #region プロパティ

        public bool ByCache { get; set; }
        public int LinkNumber { get; set; }
        public WhereQueryOperator LinkNumberOperator { get; set; }
        public int Pattern { get; set; }
        /// <summary>
        /// PatternCollection starts empty rather than null, so callers may add patterns straight
        /// away.
        /// </summary>
        public List<int> PatternCollection { get; set; } = new List<int>();
        public WhereQueryOperator PatternOperator { get; set; }

        #endregion
    }
}
