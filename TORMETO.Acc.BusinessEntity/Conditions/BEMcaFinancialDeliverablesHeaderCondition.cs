/*
 * Selects a financial deliverables header by a single integer Id. It is serializable with no
 * logic, and Id is 0 when new.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaFinancialDeliverablesHeaderCondition です。</summary>
    [Serializable]
    public class BEMcaFinancialDeliverablesHeaderCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMcaFinancialDeliverablesHeaderCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }

        #endregion
    }
}
