/*
 * Selects financial deliverables notes by a HeaderId value. It is serializable with no logic, and
 * HeaderId is 0 on a new instance.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaFinancialDeliverablesNotesCondition です。</summary>
    [Serializable]
    public class BEMcaFinancialDeliverablesNotesCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMcaFinancialDeliverablesNotesCondition()
        {
        }

        #endregion

        #region プロパティ

        public int HeaderId { get; set; }

        #endregion
    }
}
