/*
 * Result of a batch operation on BEInputSlip entities: one BusinessEntityResult per entry, plus
 * the inherited ExclusiveLockUser.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEInputSlipResultList です。</summary>
    [Serializable]
    public class BEInputSlipResultList : AccBusinessResult
    {
        #region コンストラクタ

        public BEInputSlipResultList()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Starts as an empty list, so a result with no entries has Count zero instead of null.
        /// </summary>
        public List<BusinessEntityResult<BEInputSlip>> Target { get; set; } = new List<BusinessEntityResult<BEInputSlip>>();

        #endregion
    }
}
