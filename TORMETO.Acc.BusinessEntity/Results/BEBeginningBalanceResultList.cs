/*
 * Result of a batch operation on BEBeginningBalance entities, holding one BusinessEntityResult per
 * entry and the inherited ExclusiveLockUser.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBeginningBalanceResultList です。</summary>
    [Serializable]
    public class BEBeginningBalanceResultList : AccBusinessResult
    {
        #region コンストラクタ

        public BEBeginningBalanceResultList()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Starts as an empty list, so a result with no entries has Count zero instead of null.
        /// </summary>
        public List<BusinessEntityResult<BEBeginningBalance>> Target { get; set; } = new List<BusinessEntityResult<BEBeginningBalance>>();

        #endregion
    }
}
