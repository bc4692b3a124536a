/*
 * Serializable entity with no properties or behaviour beyond what BusinessEntityBase supplies.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalApprovalLevel です。</summary>
    [Serializable]
    public class BEJournalApprovalLevel : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalApprovalLevel()
        {
        }

        #endregion
    }
}
