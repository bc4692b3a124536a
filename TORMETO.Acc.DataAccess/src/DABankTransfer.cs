/*
 * Keeps bank transfer entries, each linked to a bank account and a sub-account union, and writes
 * them through the shared Columns list. Select and SelectCount use the same Where. Select can
 * reverse its sort order, and BatchInsert reports how many entities it was given.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// BankTransfer のデータアクセスです。
    /// </summary>
    public class DABankTransfer : DAAccBase
    {
        /// <summary>BatchClearHsID</summary>
        public void BatchClearHsID(int hsID)
        {
            // Only rows holding the given HsId are changed; their HsId becomes NULL and the rows
            // stay.
            this.ExecuteNonQuery("UPDATE \"BankTransfer\" SET \"HsId\" = NULL WHERE \"HsId\" = @p0", hsID);
        }

        /// <summary>BatchInsert</summary>
        public List<BEBankTransfer> BatchInsert(List<BEBankTransfer> bankTransferList, out int affectedCount)
        {
            foreach (BEBankTransfer bankTransfer in bankTransferList)
            {
                this.Insert(bankTransfer);
            }
            // affectedCount is the list size, not a sum of database results; an empty list gives
            // 0.
            affectedCount = bankTransferList.Count;
            return bankTransferList;
        }

        /// <summary>Delete</summary>
        public void Delete(BEBankTransfer bankTransfer)
        {
            this.ExecuteNonQuery("DELETE FROM \"BankTransfer\" WHERE \"Id\" = @p0", bankTransfer.Id);
        }

        /// <summary>Insert</summary>
        public BEBankTransfer Insert(BEBankTransfer bankTransfer)
        {
            return this.InsertEntity("BankTransfer", bankTransfer, Columns);
        }

        /// <summary>Select</summary>
        public List<BEBankTransfer> Select(BEBankTransferCondition bankTransferCondition, bool forUpdate)
        {
            List<object> values = new List<object>();
            // OrderByDirection true sorts both HojoCode and Id descending, giving ORDER BY
            // HojoCode DESC, Id DESC. False or a null condition keeps both ascending.
            string order = bankTransferCondition != null && bankTransferCondition.OrderByDirection ? " DESC" : string.Empty;
            string sql = "SELECT * FROM \"BankTransfer\"" + Where(bankTransferCondition, values) + " ORDER BY \"HojoCode\"" + order + ", \"Id\"" + order + (forUpdate ? " FOR UPDATE" : string.Empty);
            return this.Query<BEBankTransfer>(sql, values.ToArray());
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEBankTransferCondition bankTransferCondition)
        {
            List<object> values = new List<object>();
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"BankTransfer\"" + Where(bankTransferCondition, values), values.ToArray()));
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"BankTransfer\""));
        }

        /// <summary>Update</summary>
        public BEBankTransfer Update(BEBankTransfer bankTransfer, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("BankTransfer", bankTransfer, Columns);
            return bankTransfer;
        }

        #region private methods

        /// <summary>
        /// 書き込む列（? は 0 を NULL とする参照 ID）
        /// </summary>
        private static readonly string[] Columns = new string[] { "?BankAccountId", "?HojoUnionId", "HojoCode", "Name", "Kana", "OverWriteMode", "KmkLockType" };

        /// <summary>
        /// 検索条件の WHERE 句を組み立てる。
        /// </summary>
        private static string Where(BEBankTransferCondition condition, List<object> values)
        {
            StringBuilder where = new StringBuilder(" WHERE 1 = 1");
            // The HojoUnionId filter is added when an operator is set or the Id is non-zero, so a
            // set operator still applies when HojoUnionId is 0.
            if (condition != null && (condition.HojoUnionIdOperator != WhereQueryOperator.None || condition.HojoUnionId != 0))
            {
                where.Append(" AND ").Append(Compare("HojoUnionId", condition.HojoUnionIdOperator, values, condition.HojoUnionId));
            }
            // The Id collection filter needs both an operator and a non-null collection.
            if (condition != null && condition.IdOperator != WhereQueryOperator.None && condition.IdCollection != null)
            {
                where.Append(" AND ").Append(Compare("Id", condition.IdOperator, values, condition.IdCollection));
            }
            return where.ToString();
        }

        #endregion
    }
}
