/*
 * Result of a batch operation on BEAuto entities: one BusinessEntityResult per entry, plus the
 * inherited ExclusiveLockUser.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAutoResultList です。</summary>
    [Serializable]
    public class BEAutoResultList : AccBusinessResult
    {
        #region コンストラクタ

        public BEAutoResultList()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Starts as an empty list, so a result with no entries has Count zero instead of null.
        /// </summary>
        public List<BusinessEntityResult<BEAuto>> Target { get; set; } = new List<BusinessEntityResult<BEAuto>>();

        #endregion
    }
}
