using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// McaFinancialDeliverablesLayout のデータアクセスです。
    /// </summary>
    public class DAMcaFinancialDeliverablesLayout : DAAccBase
    {
        /// <summary>BatchInsert</summary>
        public void BatchInsert(List<BEMcaFinancialDeliverablesLayout> mcaFinancialDeliverablesLayoutList) => throw NotFilled(nameof(BatchInsert));

        /// <summary>DeleteAll</summary>
        public void DeleteAll() => throw NotFilled(nameof(DeleteAll));

        /// <summary>Select</summary>
        public List<BEMcaFinancialDeliverablesLayout> Select(BEMcaFinancialDeliverablesLayoutCondition mcaFinancialDeliverablesLayoutCondition) => throw NotFilled(nameof(Select));
    }
}
