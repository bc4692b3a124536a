/*
 * Selects financial deliverables layouts by a HeaderId value. It is serializable with no logic,
 * and HeaderId is 0 on a new instance.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaFinancialDeliverablesLayoutCondition です。</summary>
    [Serializable]
    public class BEMcaFinancialDeliverablesLayoutCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMcaFinancialDeliverablesLayoutCondition()
        {
        }

        #endregion

        #region プロパティ

        public int HeaderId { get; set; }

        #endregion
    }
}
