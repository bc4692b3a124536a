/*
 * Keeps bank branches, each tied to a bank by BankId and written with Code, Name and Kana. Select
 * and SelectCount share Where, so both filter the same way, and Select orders by bank, then code,
 * then Id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// BankBranch のデータアクセスです。
    /// </summary>
    public class DABankBranch : DAAccBase
    {
        /// <summary>BatchInsert</summary>
        public List<BEBankBranch> BatchInsert(List<BEBankBranch> bankBranchList)
        {
            foreach (BEBankBranch bankBranch in bankBranchList)
            {
                this.Insert(bankBranch);
            }
            return bankBranchList;
        }

        /// <summary>Delete</summary>
        public void Delete(BEBankBranch bankBranch)
        {
            // Removes by Id only.
            this.ExecuteNonQuery("DELETE FROM \"BankBranch\" WHERE \"Id\" = @p0", bankBranch.Id);
        }

        /// <summary>Insert</summary>
        public BEBankBranch Insert(BEBankBranch bankBranch)
        {
            return this.InsertEntity("BankBranch", bankBranch, "BankId", "Code", "Name", "Kana");
        }

        /// <summary>Select</summary>
        public List<BEBankBranch> Select(BEBankBranchCondition bankBranchCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // Branches of one bank come together, sorted by code, with Id breaking ties.
            string sql = "SELECT * FROM \"BankBranch\"" + Where(bankBranchCondition, values) + " ORDER BY \"BankId\", \"Code\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty);
            return this.Query<BEBankBranch>(sql, values.ToArray());
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEBankBranchCondition bankBranchCondition)
        {
            List<object> values = new List<object>();
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"BankBranch\"" + Where(bankBranchCondition, values), values.ToArray()));
        }

        /// <summary>Update</summary>
        public BEBankBranch Update(BEBankBranch bankBranch, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("BankBranch", bankBranch, "BankId", "Code", "Name", "Kana");
            return bankBranch;
        }

        #region private methods

        /// <summary>
        /// 検索条件の WHERE 句を組み立てる。
        /// </summary>
        private static string Where(BEBankBranchCondition condition, List<object> values)
        {
            StringBuilder where = new StringBuilder(" WHERE 1 = 1");
            // A null condition returns the bare WHERE 1 = 1, so every branch matches.
            if (condition == null)
            {
                return where.ToString();
            }
            if (condition.Id != 0)
            {
                where.Append(" AND \"Id\" = ").Append(Param(values, condition.Id));
            }
            // The bank filter is used only when BankId is non-zero, with its operator taken from
            // BankIdOperator.
            if (condition.BankId != 0)
            {
                where.Append(" AND ").Append(Compare("BankId", condition.BankIdOperator, values, condition.BankId));
            }
            // Code is always an exact match, while Name is compared through NameOperator.
            if (condition.Code != null)
            {
                where.Append(" AND \"Code\" = ").Append(Param(values, condition.Code));
            }
            if (condition.Name != null)
            {
                where.Append(" AND ").Append(Compare("Name", condition.NameOperator, values, condition.Name));
            }
            return where.ToString();
        }

        #endregion
    }
}
