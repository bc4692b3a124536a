/*
 * Data access used during data conversion. It rewrites bank account codes and the fourth approver
 * fields of journal headers, clears FinancialStatementsEdit, and lists the ids of area users.
 */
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
        public void BatchChangeCodeForBankAccount(List<BEBankAccount> bankAccountList)
        {
            foreach (BEBankAccount bankAccount in bankAccountList)
            {
                // One UPDATE per account, with UpdateTime taken from the database clock by now();
                // the affected counts are not returned.
                this.ExecuteNonQuery("UPDATE \"BankAccount\" SET \"Code\" = @p0, \"UpdateTime\" = now() WHERE \"Id\" = @p1", bankAccount.Code, bankAccount.Id);
            }
        }

        /// <summary>BatchUpdateCashFlowItemId</summary>
        public void BatchUpdateCashFlowItemId() => throw NotFilled(nameof(BatchUpdateCashFlowItemId));

        /// <summary>BatchUpdateJournalHeader</summary>
        public void BatchUpdateJournalHeader(List<BEJournalHeader> journalHeaderList)
        {
            // 変換が変えるのは明細行承認者（4 番目の承認者）とその承認時刻だけ
            journalHeaderList.ForEach(header => this.UpdateEntity("JournalHeader", header, "?ApprovalAreaUserId4", "ApprovalDateTime4"));
        }

        /// <summary>DeleteFinancialStatementsEdit</summary>
        public void DeleteFinancialStatementsEdit()
        {
            // Removes every row of the table.
            this.ExecuteNonQuery("DELETE FROM \"FinancialStatementsEdit\"");
        }

        /// <summary>SelectAreaUserId</summary>
        public List<int> SelectAreaUserId()
        {
            List<int> ids = new List<int>();
            // Only Id is selected, so the other properties of each area user stay unset; the ids
            // come back in ascending order.
            this.Query<BEAccAreaUser>("SELECT \"Id\" FROM \"AccAreaUser\" ORDER BY \"Id\"").ForEach(accAreaUser => ids.Add(accAreaUser.Id));
            return ids;
        }

        /// <summary>UpdateKmkAttributeFinancingId</summary>
        public void UpdateKmkAttributeFinancingId() => throw NotFilled(nameof(UpdateKmkAttributeFinancingId));
    }
}
