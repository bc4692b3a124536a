/*
 * Result of a batch operation on BEHojo entities: one BusinessEntityResult per entry, plus the
 * inherited ExclusiveLockUser.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEHojoResultList です。</summary>
    [Serializable]
    public class BEHojoResultList : AccBusinessResult
    {
        #region コンストラクタ

        public BEHojoResultList()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Starts as an empty list, so a result with no entries has Count zero instead of null.
        /// </summary>
        public List<BusinessEntityResult<BEHojo>> Target { get; set; } = new List<BusinessEntityResult<BEHojo>>();

        #endregion
    }
}
