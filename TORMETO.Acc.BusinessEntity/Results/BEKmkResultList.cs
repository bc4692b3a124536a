/*
 * Result of a batch operation on BEKmk entities: one BusinessEntityResult per entry, plus the
 * inherited ExclusiveLockUser.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEKmkResultList です。</summary>
    [Serializable]
    public class BEKmkResultList : AccBusinessResult
    {
        #region コンストラクタ

        public BEKmkResultList()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Starts as an empty list, so a result with no entries has Count zero instead of null.
        /// </summary>
        public List<BusinessEntityResult<BEKmk>> Target { get; set; } = new List<BusinessEntityResult<BEKmk>>();

        #endregion
    }
}
