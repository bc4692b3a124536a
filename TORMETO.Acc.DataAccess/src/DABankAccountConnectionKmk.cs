/*
 * Keeps one row per company bank account in BankAccountConnectionKmk. The row links the account to
 * a subject and a sub-account for the account itself, for paid commissions and for miscellaneous
 * income. Deletes and updates key on BankAccountId rather than an Id, and Update builds its SET
 * list from Columns by reflection through GetColumn. KmkColumns and HojoColumns are paired by
 * position, so the reference methods can find or clear a subject together with its sub-account.
 * DeleteNotRefKmkBankAccountConnectionKmk then removes rows left with no subject at all.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// BankAccountConnectionKmk のデータアクセスです。
    /// </summary>
    public class DABankAccountConnectionKmk : DAAccBase
    {
        /// <summary>BatchInsert</summary>
        public List<BEBankAccountConnectionKmk> BatchInsert(List<BEBankAccountConnectionKmk> bankAccountConnectionKmkList)
        {
            foreach (BEBankAccountConnectionKmk bankAccountConnectionKmk in bankAccountConnectionKmkList)
            {
                this.Insert(bankAccountConnectionKmk);
            }
            return bankAccountConnectionKmkList;
        }

        /// <summary>Delete</summary>
        public void Delete(BEBankAccountConnectionKmk bankAccountConnectionKmk)
        {
            // Deletes by BankAccountId, removing every row of that account.
            this.ExecuteNonQuery("DELETE FROM \"BankAccountConnectionKmk\" WHERE \"BankAccountId\" = @p0", bankAccountConnectionKmk.BankAccountId);
        }

        /// <summary>DeleteNotRefKmkBankAccountConnectionKmk</summary>
        public void DeleteNotRefKmkBankAccountConnectionKmk()
        {
            // A row is removed only when all three subject columns are NULL, as after
            // UpdateRefMasterBankAccountConnectionKmk cleared them.
            this.ExecuteNonQuery("DELETE FROM \"BankAccountConnectionKmk\" WHERE \"BankAccountKmkId\" IS NULL AND \"CommissionPaidKmkId\" IS NULL AND \"MiscellaneousIncomeKmkId\" IS NULL");
        }

        /// <summary>Insert</summary>
        public BEBankAccountConnectionKmk Insert(BEBankAccountConnectionKmk bankAccountConnectionKmk)
        {
            return this.InsertEntity("BankAccountConnectionKmk", bankAccountConnectionKmk, Columns);
        }

        /// <summary>RefersHojo</summary>
        public bool RefersHojo(int masterId)
        {
            // Tests whether any of the three sub-account columns holds masterId. LIMIT 1 stops at
            // the first hit, and the result is true only when the scalar is not null.
            return this.ExecuteScalar("SELECT 1 FROM \"BankAccountConnectionKmk\" WHERE @p0 IN (\"BankAccountHojoId\", \"CommissionPaidHojoId\", \"MiscellaneousIncomeHojoId\") LIMIT 1", masterId) != null;
        }

        /// <summary>RefersKmk</summary>
        public bool RefersKmk(int masterId)
        {
            // Same test against the three subject columns.
            return this.ExecuteScalar("SELECT 1 FROM \"BankAccountConnectionKmk\" WHERE @p0 IN (\"BankAccountKmkId\", \"CommissionPaidKmkId\", \"MiscellaneousIncomeKmkId\") LIMIT 1", masterId) != null;
        }

        /// <summary>Select</summary>
        public List<BEBankAccountConnectionKmk> Select(BEBankAccountConnectionKmkCondition bankAccountConnectionKmkCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            StringBuilder where = new StringBuilder(" WHERE 1 = 1");
            if (bankAccountConnectionKmkCondition != null && bankAccountConnectionKmkCondition.Id != 0)
            {
                // 会社口座ごとに 1 行なので、ID は会社口座の ID
                where.Append(" AND \"BankAccountId\" = ").Append(Param(values, bankAccountConnectionKmkCondition.Id));
            }
            // Both Id and BankAccountId filter on BankAccountId. If both are set with different
            // values, the two ANDed conditions match no row.
            if (bankAccountConnectionKmkCondition != null && bankAccountConnectionKmkCondition.BankAccountId != 0)
            {
                where.Append(" AND \"BankAccountId\" = ").Append(Param(values, bankAccountConnectionKmkCondition.BankAccountId));
            }
            // The collection filter applies only with an operator set and a non-null collection.
            if (bankAccountConnectionKmkCondition != null && bankAccountConnectionKmkCondition.BankAccountIdOperator != WhereQueryOperator.None && bankAccountConnectionKmkCondition.BankAccountIdCollection != null)
            {
                where.Append(" AND ").Append(Compare("BankAccountId", bankAccountConnectionKmkCondition.BankAccountIdOperator, values, bankAccountConnectionKmkCondition.BankAccountIdCollection));
            }
            return this.Query<BEBankAccountConnectionKmk>("SELECT * FROM \"BankAccountConnectionKmk\"" + where + " ORDER BY \"BankAccountId\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>SelectRefMasterBankAccountConnectionKmk</summary>
        public List<int> SelectRefMasterBankAccountConnectionKmk(List<int> intList, bool forUpdate)
        {
            // The flag chooses which columns are searched: true searches the three subject columns
            // and false the three sub-account columns. No FOR UPDATE is added.
            string[] columns = forUpdate ? KmkColumns : HojoColumns;
            List<int> idList = new List<int>();
            // The columns are joined into column = ANY(@p0) tests combined with OR. With
            // KmkColumns the text is BankAccountKmkId = ANY(@p0) OR CommissionPaidKmkId = ANY(@p0)
            // OR MiscellaneousIncomeKmkId = ANY(@p0).
            foreach (BEBankAccountConnectionKmk row in this.Query<BEBankAccountConnectionKmk>(
                "SELECT * FROM \"BankAccountConnectionKmk\" WHERE \"" + string.Join("\" = ANY(@p0) OR \"", columns) + "\" = ANY(@p0) ORDER BY \"BankAccountId\"", intList.ToArray()))
            {
                // Collects the account Id of each matching row, in ascending BankAccountId order.
                idList.Add(row.BankAccountId);
            }
            return idList;
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"BankAccountConnectionKmk\""));
        }

        /// <summary>Update</summary>
        public BEBankAccountConnectionKmk Update(BEBankAccountConnectionKmk bankAccountConnectionKmk, out int affectedCount)
        {
            List<object> values = new List<object>();
            List<string> sets = new List<string>();
            // Every column in Columns is set, BankAccountId included.
            foreach (string column in Columns)
            {
                // TrimStart strips the ? marker to give the real column name. GetColumn still gets
                // the marked name, so it can turn a 0 id into NULL. Example: CommissionPaidHojoId
                // 0 is written as NULL, while KmkLockType 0 stays 0.
                sets.Add("\"" + column.TrimStart('?') + "\" = " + Param(values, GetColumn(bankAccountConnectionKmk, column)));
            }
            // The WHERE value is added after all SET values, so its placeholder follows theirs in
            // values. affectedCount is what ExecuteNonQuery returns.
            affectedCount = this.ExecuteNonQuery("UPDATE \"BankAccountConnectionKmk\" SET " + string.Join(", ", sets) + " WHERE \"BankAccountId\" = " + Param(values, bankAccountConnectionKmk.BankAccountId), values.ToArray());
            return bankAccountConnectionKmk;
        }

        /// <summary>UpdateRefMasterBankAccountConnectionKmk</summary>
        public void UpdateRefMasterBankAccountConnectionKmk(List<int> intList, bool forUpdate)
        {
            // 科目を外すときは、その科目の補助も外す
            string[] columns = forUpdate ? KmkColumns : HojoColumns;
            // Clears one column per statement. With the flag true, the sub-account at the same
            // index in HojoColumns is cleared too.
            for (int i = 0; i < columns.Length; i++)
            {
                // Example: i = 1 with the flag true gives CommissionPaidKmkId = NULL,
                // CommissionPaidHojoId = NULL for rows whose CommissionPaidKmkId is in the list.
                string clear = forUpdate ? "\"" + columns[i] + "\" = NULL, \"" + HojoColumns[i] + "\" = NULL" : "\"" + columns[i] + "\" = NULL";
                this.ExecuteNonQuery("UPDATE \"BankAccountConnectionKmk\" SET " + clear + " WHERE \"" + columns[i] + "\" = ANY(@p0)", intList.ToArray());
            }
        }

        /// <summary>WriteSyncLog_ModifyEntry</summary>
        public void WriteSyncLog_ModifyEntry()
        {
            // このデータアクセスはキャッシュを持たず、同期ログに書き残すものはない。
        }

        #region private methods

        /// <summary>
        /// 書き込む列（? は 0 を NULL とする参照 ID）
        /// </summary>
        private static readonly string[] Columns = new string[]
        {
            "BankAccountId", "?BankAccountKmkId", "?BankAccountHojoId", "?CommissionPaidKmkId", "?CommissionPaidHojoId",
            "?MiscellaneousIncomeKmkId", "?MiscellaneousIncomeHojoId", "KmkLockType",
        };

        /// <summary>
        /// 科目の列
        /// </summary>
        private static readonly string[] KmkColumns = new string[] { "BankAccountKmkId", "CommissionPaidKmkId", "MiscellaneousIncomeKmkId" };

        /// <summary>
        /// 補助の列（科目の列と同じ並び）
        /// </summary>
        private static readonly string[] HojoColumns = new string[] { "BankAccountHojoId", "CommissionPaidHojoId", "MiscellaneousIncomeHojoId" };

        /// <summary>
        /// 列に書く値を返す（? の列は 0 を NULL にする）。
        /// </summary>
        private static object GetColumn(BEBankAccountConnectionKmk entity, string column)
        {
            // Reads the property named like the column. If there is no such public property,
            // GetProperty returns null and the GetValue call throws.
            object value = typeof(BEBankAccountConnectionKmk).GetProperty(column.TrimStart('?')).GetValue(entity, null);
            // Only ?-marked columns holding int 0 become null. Any other value, including 0 in an
            // unmarked column, is returned unchanged.
            return column[0] == '?' && value is int && (int)value == 0 ? null : value;
        }

        #endregion
    }
}
