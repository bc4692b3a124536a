/*
 * Maintains the BankAccount table, whose rows refer to a bank and a branch and carry the account
 * data, a code and six fee ranges. Insert and Update write the shared Columns list, while
 * ChangeCode writes only Code. Both reads use Where and OrderBy, so Select and
 * SelectAccountOriginal return the same rows in the same order, and only Select can lock them.
 * BatchClearHsID detaches every account from one HsId value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// BankAccount のデータアクセスです。
    /// </summary>
    public class DABankAccount : DAAccBase
    {
        /// <summary>BatchClearHsID</summary>
        public void BatchClearHsID(int hsID)
        {
            // Only rows holding the given HsId are changed; their HsId becomes NULL and the rows
            // themselves stay.
            this.ExecuteNonQuery("UPDATE \"BankAccount\" SET \"HsId\" = NULL WHERE \"HsId\" = @p0", hsID);
        }

        /// <summary>ChangeCode</summary>
        public BEBankAccount ChangeCode(BEBankAccount bankAccount, out int affectedCount)
        {
            // Only Code is passed to UpdateEntity, so the account and fee fields stay as stored.
            affectedCount = this.UpdateEntity("BankAccount", bankAccount, "Code");
            return bankAccount;
        }

        /// <summary>Delete</summary>
        public void Delete(BEBankAccount bankAccount)
        {
            this.ExecuteNonQuery("DELETE FROM \"BankAccount\" WHERE \"Id\" = @p0", bankAccount.Id);
        }

        /// <summary>Insert</summary>
        public BEBankAccount Insert(BEBankAccount bankAccount)
        {
            return this.InsertEntity("BankAccount", bankAccount, Columns);
        }

        /// <summary>Select</summary>
        public List<BEBankAccount> Select(BEBankAccountCondition bankAccountCondition, bool forUpdate, DatabaseCollationType databaseCollationType)
        {
            List<object> values = new List<object>();
            // The clause order is Where, then OrderBy, then FOR UPDATE when asked.
            string sql = "SELECT * FROM \"BankAccount\"" + Where(bankAccountCondition, values) + OrderBy(databaseCollationType) + (forUpdate ? " FOR UPDATE" : string.Empty);
            return this.Query<BEBankAccount>(sql, values.ToArray());
        }

        /// <summary>SelectAccountOriginal</summary>
        public List<BEBankAccount> SelectAccountOriginal(BEBankAccountCondition bankAccountCondition, DatabaseCollationType databaseCollationType)
        {
            List<object> values = new List<object>();
            // Same query as Select with forUpdate false.
            return this.Query<BEBankAccount>("SELECT * FROM \"BankAccount\"" + Where(bankAccountCondition, values) + OrderBy(databaseCollationType), values.ToArray());
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEBankAccountCondition bankAccountCondition)
        {
            List<object> values = new List<object>();
            // Uses the same filter as Select, so the count matches the number of rows Select would
            // return.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"BankAccount\"" + Where(bankAccountCondition, values), values.ToArray()));
        }

        /// <summary>Update</summary>
        public BEBankAccount Update(BEBankAccount bankAccount, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("BankAccount", bankAccount, Columns);
            return bankAccount;
        }

        #region private methods

        /// <summary>
        /// 書き込む列（Id 以外）
        /// </summary>
        private static readonly string[] Columns = new string[]
        {
            "?BankBranchId", "?BankId", "AccountKind", "AccountNumber", "Code", "Name",
            "FeeRange1", "FeeRange2", "FeeRange3", "FeeRange4", "FeeRange5", "FeeRange6",
        };

        /// <summary>
        /// 検索条件の WHERE 句を組み立てる。
        /// </summary>
        private static string Where(BEBankAccountCondition condition, List<object> values)
        {
            StringBuilder where = new StringBuilder(" WHERE 1 = 1");
            if (condition != null && condition.Id != 0)
            {
                where.Append(" AND \"Id\" = ").Append(Param(values, condition.Id));
            }
            // The collection filter applies only when an operator is set and the collection is not
            // null. It is ANDed with the single Id filter when both are given.
            if (condition != null && condition.IdOperator != WhereQueryOperator.None && condition.IdCollection != null)
            {
                where.Append(" AND ").Append(Compare("Id", condition.IdOperator, values, condition.IdCollection));
            }
            return where.ToString();
        }

        /// <summary>
        /// データベースの照合順序に合わせたコード順の ORDER BY 句を返す。
        /// </summary>
        private static string OrderBy(DatabaseCollationType databaseCollationType)
        {
            // CaseInsensitive sorts by LOWER(Code), so codes that differ only in case sit
            // together. Any other collation sorts by the C collation, which is byte order.
            // Example: codes a1 and B2 come as a1, B2 in the first case and as B2, a1 in the
            // second.
            return databaseCollationType == DatabaseCollationType.CaseInsensitive
                ? " ORDER BY LOWER(\"Code\"), \"Id\""
                : " ORDER BY \"Code\" COLLATE \"C\", \"Id\"";
        }

        #endregion
    }
}
