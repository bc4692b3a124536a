/*
 * Result of a batch operation on BEReserve entities: one BusinessEntityResult per entry, plus the
 * inherited ExclusiveLockUser.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEReserveResultList です。</summary>
    [Serializable]
    public class BEReserveResultList : AccBusinessResult
    {
        #region コンストラクタ

        public BEReserveResultList()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Starts as an empty list, so a result with no entries has Count zero instead of null.
        /// </summary>
        public List<BusinessEntityResult<BEReserve>> Target { get; set; } = new List<BusinessEntityResult<BEReserve>>();

        #endregion
    }
}
