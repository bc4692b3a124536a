/*
 * Describes an id filter for Ts connection items: one Id, a list of ids and a WhereQueryOperator.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETsConnectionItemCondition です。</summary>
    [Serializable]
    public class BETsConnectionItemCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BETsConnectionItemCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        /// <summary>
        /// Created empty, not null, with each instance.
        /// </summary>
        public List<int> IdCollection { get; set; } = new List<int>();
        public WhereQueryOperator IdOperator { get; set; }

        #endregion
    }
}
