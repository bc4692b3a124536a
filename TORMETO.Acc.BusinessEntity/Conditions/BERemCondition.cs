/*
 * Describes an id filter: one Id, a list of ids and a WhereQueryOperator to go with them; the
 * parameterless constructor adds nothing beyond the initializers.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BERemCondition です。</summary>
    [Serializable]
    public class BERemCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BERemCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        /// <summary>
        /// Starts as an empty list, not null, so callers can Add ids right away.
        /// </summary>
        public List<int> IdCollection { get; set; } = new List<int>();
        public WhereQueryOperator IdOperator { get; set; }

        #endregion
    }
}
