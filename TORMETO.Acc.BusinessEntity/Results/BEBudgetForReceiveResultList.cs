/*
 * Result of a batch operation on BEBudgetForRecieve entities, holding one BusinessEntityResult per
 * entry and the inherited ExclusiveLockUser.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetForReceiveResultList です。</summary>
    [Serializable]
    public class BEBudgetForReceiveResultList : AccBusinessResult
    {
        #region コンストラクタ

        public BEBudgetForReceiveResultList()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Starts as an empty list, so a result with no entries has Count zero instead of null.
        /// </summary>
        public List<BusinessEntityResult<BEBudgetForRecieve>> Target { get; set; } = new List<BusinessEntityResult<BEBudgetForRecieve>>();

        #endregion
    }
}
