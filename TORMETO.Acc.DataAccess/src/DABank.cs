/*
 * Maintains the Bank table, whose rows are written with Code, Name and Kana. Batch methods loop
 * over the single-row Insert and Update. Select and SelectCount share one Where builder, so a
 * condition filters both the same way.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Bank のデータアクセスです。
    /// </summary>
    public class DABank : DAAccBase
    {
        /// <summary>BatchInsert</summary>
        public List<BEBank> BatchInsert(List<BEBank> bankList)
        {
            foreach (BEBank bank in bankList)
            {
                this.Insert(bank);
            }
            return bankList;
        }

        /// <summary>BatchUpdate</summary>
        public List<BEBank> BatchUpdate(List<BEBank> bankList)
        {
            foreach (BEBank bank in bankList)
            {
                // The per-row count is not collected; the list is returned as passed in.
                int affectedCount;
                this.Update(bank, out affectedCount);
            }
            return bankList;
        }

        /// <summary>Delete</summary>
        public void Delete(BEBank bank)
        {
            // Removes by Id only; the other fields of the entity are not used.
            this.ExecuteNonQuery("DELETE FROM \"Bank\" WHERE \"Id\" = @p0", bank.Id);
        }

        /// <summary>Insert</summary>
        public BEBank Insert(BEBank bank)
        {
            return this.InsertEntity("Bank", bank, "Code", "Name", "Kana");
        }

        /// <summary>Select</summary>
        public List<BEBank> Select(BEBankCondition bankCondition, bool forUpdate)
        {
            List<object> values = new List<object>();
            // Sorted by Code, then Id for rows with equal codes. FOR UPDATE comes last, after
            // ORDER BY.
            string sql = "SELECT * FROM \"Bank\"" + Where(bankCondition, values) + " ORDER BY \"Code\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty);
            return this.Query<BEBank>(sql, values.ToArray());
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEBankCondition bankCondition)
        {
            List<object> values = new List<object>();
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"Bank\"" + Where(bankCondition, values), values.ToArray()));
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            // Returns the total number of banks, with no filter.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"Bank\""));
        }

        /// <summary>Update</summary>
        public BEBank Update(BEBank bank, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("Bank", bank, "Code", "Name", "Kana");
            return bank;
        }

        #region private methods

        /// <summary>
        /// 検索条件の WHERE 句を組み立てる。
        /// </summary>
        private static string Where(BEBankCondition condition, List<object> values)
        {
            // WHERE 1 = 1 lets each filter be appended with AND. A null condition, or Id 0 with
            // Code null, leaves nothing filtered.
            StringBuilder where = new StringBuilder(" WHERE 1 = 1");
            if (condition != null && condition.Id != 0)
            {
                where.Append(" AND \"Id\" = ").Append(Param(values, condition.Id));
            }
            // Code is compared with the operator in CodeOperator. Id 0 and Code null count as not
            // set.
            if (condition != null && condition.Code != null)
            {
                where.Append(" AND ").Append(Compare("Code", condition.CodeOperator, values, condition.Code));
            }
            return where.ToString();
        }

        #endregion
    }
}
