using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// McaFinancialDeliverablesHeader のデータアクセスです。
    /// </summary>
    public class DAMcaFinancialDeliverablesHeader : DAAccBase
    {
        /// <summary>BatchInsert</summary>
        public void BatchInsert(List<BEMcaFinancialDeliverablesHeader> mcaFinancialDeliverablesHeaderList) => throw NotFilled(nameof(BatchInsert));

        /// <summary>DeleteAll</summary>
        public void DeleteAll() => throw NotFilled(nameof(DeleteAll));

        /// <summary>Select</summary>
        public List<BEMcaFinancialDeliverablesHeader> Select(BEMcaFinancialDeliverablesHeaderCondition mcaFinancialDeliverablesHeaderCondition, bool forUpdate = false) => throw NotFilled(nameof(Select));

        /// <summary>Update</summary>
        public BEMcaFinancialDeliverablesHeader Update(BEMcaFinancialDeliverablesHeader mcaFinancialDeliverablesHeader, ref int affectedCount) => throw NotFilled(nameof(Update));
    }
}
