/*
 * Result of a batch operation on BEJournalApprove entities, holding one BusinessEntityResult per
 * entry and the inherited ExclusiveLockUser.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalApproveResultList です。</summary>
    [Serializable]
    public class BEJournalApproveResultList : AccBusinessResult
    {
        #region コンストラクタ

        public BEJournalApproveResultList()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Starts as an empty list, so a result with no entries has Count zero instead of null.
        /// </summary>
        public List<BusinessEntityResult<BEJournalApprove>> Target { get; set; } = new List<BusinessEntityResult<BEJournalApprove>>();

        #endregion
    }
}
