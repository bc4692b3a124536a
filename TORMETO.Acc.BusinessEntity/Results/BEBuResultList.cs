/*
 * Result of a batch operation on BEBu entities: one BusinessEntityResult per entry, plus the
 * inherited ExclusiveLockUser.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBuResultList です。</summary>
    [Serializable]
    public class BEBuResultList : AccBusinessResult
    {
        #region コンストラクタ

        public BEBuResultList()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Starts as an empty list, so a result with no entries has Count zero instead of null.
        /// </summary>
        public List<BusinessEntityResult<BEBu>> Target { get; set; } = new List<BusinessEntityResult<BEBu>>();

        #endregion
    }
}
