using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// McaFinancialDeliverablesNotes のデータアクセスです。
    /// </summary>
    public class DAMcaFinancialDeliverablesNotes : DAAccBase
    {
        /// <summary>BatchInsert</summary>
        public void BatchInsert(List<BEMcaFinancialDeliverablesNotes> mcaFinancialDeliverablesNotesList) => throw NotFilled(nameof(BatchInsert));

        /// <summary>BatchModify</summary>
        public List<BEMcaFinancialDeliverablesNotes> BatchModify(List<BEMcaFinancialDeliverablesNotes> mcaFinancialDeliverablesNotesList, ref int affectedCount) => throw NotFilled(nameof(BatchModify));

        /// <summary>DeleteAll</summary>
        public void DeleteAll() => throw NotFilled(nameof(DeleteAll));

        /// <summary>Select</summary>
        public List<BEMcaFinancialDeliverablesNotes> Select(BEMcaFinancialDeliverablesNotesCondition mcaFinancialDeliverablesNotesCondition, bool forUpdate = false) => throw NotFilled(nameof(Select));
    }
}
