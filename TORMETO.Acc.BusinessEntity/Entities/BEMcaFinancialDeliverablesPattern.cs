/*
 * Bundles a financial deliverables header with its notes. NotesList starts as an empty list, so
 * notes can be added without a null check, while Header stays null until it is set.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaFinancialDeliverablesPattern です。</summary>
    [Serializable]
    public class BEMcaFinancialDeliverablesPattern : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMcaFinancialDeliverablesPattern()
        {
        }

        #endregion

        #region プロパティ

        public BEMcaFinancialDeliverablesHeader Header { get; set; }
        public List<BEMcaFinancialDeliverablesNotes> NotesList { get; set; } = new List<BEMcaFinancialDeliverablesNotes>();

        #endregion
    }
}
