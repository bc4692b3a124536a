/*
 * Describes a tax info lookup by a single Id, a list of ids with its WhereQueryOperator, and an
 * ItemName string.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETaxInfoCondition です。</summary>
    [Serializable]
    public class BETaxInfoCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BETaxInfoCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        /// <summary>
        /// Starts empty rather than null on every new instance.
        /// </summary>
        public List<int> IdCollection { get; set; } = new List<int>();
        public WhereQueryOperator IdOperator { get; set; }
        public string ItemName { get; set; }

        #endregion
    }
}
