/*
 * Serializable condition that also implements Interfaces.IConditionAreaType, so it can be passed
 * where that interface is expected. It carries an area type, a group entity, ids and flags.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBuCondition です。</summary>
    [Serializable]
    public class BEBuCondition : BusinessEntityBase, Interfaces.IConditionAreaType
    {
        #region コンストラクタ

        public BEBuCondition()
        {
        }

        #endregion

        #region プロパティ

        public AreaType AreaType { get; set; }
        /// <summary>
        /// A reference to an entity, null until assigned.
        /// </summary>
        public BEBuGroup BuGroup { get; set; }
        public int BuId { get; set; }
        public bool ByCache { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// An empty list by default, paired with IdOperator.
        /// </summary>
        public List<int> IdCollection { get; set; } = new List<int>();
        public WhereQueryOperator IdOperator { get; set; }
        public bool IsGroup { get; set; }

        #endregion
    }
}
