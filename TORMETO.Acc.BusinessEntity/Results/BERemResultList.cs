/*
 * Result of a batch operation on BERem entities: one BusinessEntityResult per entry, plus the
 * inherited ExclusiveLockUser.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BERemResultList です。</summary>
    [Serializable]
    public class BERemResultList : AccBusinessResult
    {
        #region コンストラクタ

        public BERemResultList()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Starts as an empty list, so a result with no entries has Count zero instead of null.
        /// </summary>
        public List<BusinessEntityResult<BERem>> Target { get; set; } = new List<BusinessEntityResult<BERem>>();

        #endregion
    }
}
