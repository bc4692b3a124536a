using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Convert のデータアクセスです。
    /// </summary>
    public class DAConvert : DAAccBase
    {
        /// <summary>BatchChangeCodeForBankAccount</summary>
        public void BatchChangeCodeForBankAccount(List<BEBankAccount> bankAccountList) => throw NotFilled(nameof(BatchChangeCodeForBankAccount));

        /// <summary>BatchUpdateCashFlowItemId</summary>
        public void BatchUpdateCashFlowItemId() => throw NotFilled(nameof(BatchUpdateCashFlowItemId));

        /// <summary>BatchUpdateJournalHeader</summary>
        public void BatchUpdateJournalHeader(List<BEJournalHeader> journalHeaderList) => throw NotFilled(nameof(BatchUpdateJournalHeader));

        /// <summary>DeleteFinancialStatementsEdit</summary>
        public void DeleteFinancialStatementsEdit() => throw NotFilled(nameof(DeleteFinancialStatementsEdit));

        /// <summary>SelectAreaUserId</summary>
        public List<int> SelectAreaUserId()
        {
            List<int> ids = new List<int>();
            this.Query<BEAccAreaUser>("SELECT \"Id\" FROM \"AccAreaUser\" ORDER BY \"Id\"").ForEach(accAreaUser => ids.Add(accAreaUser.Id));
            return ids;
        }

        /// <summary>UpdateKmkAttributeFinancingId</summary>
        public void UpdateKmkAttributeFinancingId() => throw NotFilled(nameof(UpdateKmkAttributeFinancingId));
    }
}
