/*
 * Result of a batch operation on BEJournalErrorMessage entities, holding one BusinessEntityResult
 * per entry and the inherited ExclusiveLockUser.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalErrorMessageResultList です。</summary>
    [Serializable]
    public class BEJournalErrorMessageResultList : AccBusinessResult
    {
        #region コンストラクタ

        public BEJournalErrorMessageResultList()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Starts as an empty list, so a result with no entries has Count zero instead of null.
        /// </summary>
        public List<BusinessEntityResult<BEJournalErrorMessage>> Target { get; set; } = new List<BusinessEntityResult<BEJournalErrorMessage>>();

        #endregion
    }
}
