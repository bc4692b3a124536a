/*
 * Reads and writes ForeignCurrency rows. Insert and Update share the Columns list, while
 * ChangeCode and BatchUpdateOrgId write one column each. Select and SelectCount build their filter
 * with a local Where, which starts from an always-true clause and appends parameters to the
 * caller's list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// ForeignCurrency のデータアクセスです。
    /// </summary>
    public class DAForeignCurrency : DAAccBase
    {
        /// <summary>BatchClearHsID</summary>
        public void BatchClearHsID(int hsId)
        {
            // Detaches every currency from the given HsId at once by setting it to NULL rather
            // than deleting rows.
            this.ExecuteNonQuery("UPDATE \"ForeignCurrency\" SET \"HsId\" = NULL WHERE \"HsId\" = @p0", hsId);
        }

        /// <summary>BatchInsert</summary>
        public List<BEForeignCurrency> BatchInsert(List<BEForeignCurrency> foreignCurrencyList)
        {
            // Each item goes through Insert, so batch and single inserts write the same columns.
            foreach (BEForeignCurrency foreignCurrency in foreignCurrencyList)
            {
                this.Insert(foreignCurrency);
            }
            return foreignCurrencyList;
        }

        /// <summary>BatchUpdateOrgId</summary>
        public List<BEForeignCurrency> BatchUpdateOrgId(List<BEForeignCurrency> foreignCurrencyList)
        {
            foreach (BEForeignCurrency foreignCurrency in foreignCurrencyList)
            {
                // Only OrgId is written, and the per-row counts are not collected.
                this.UpdateEntity("ForeignCurrency", foreignCurrency, "OrgId");
            }
            return foreignCurrencyList;
        }

        /// <summary>ChangeCode</summary>
        public BEForeignCurrency ChangeCode(BEForeignCurrency foreignCurrency, out int affectedCount)
        {
            // Only Code is written, and the out count is 0 when no row matches the Id.
            affectedCount = this.UpdateEntity("ForeignCurrency", foreignCurrency, "Code");
            return foreignCurrency;
        }

        /// <summary>Delete</summary>
        public void Delete(BEForeignCurrency foreignCurrency)
        {
            this.ExecuteNonQuery("DELETE FROM \"ForeignCurrency\" WHERE \"Id\" = @p0", foreignCurrency.Id);
        }

        /// <summary>Insert</summary>
        public BEForeignCurrency Insert(BEForeignCurrency foreignCurrency)
        {
            return this.InsertEntity("ForeignCurrency", foreignCurrency, Columns);
        }

        /// <summary>Select</summary>
        public List<BEForeignCurrency> Select(BEForeignCurrencyCondition foreignCurrencyCondition, bool forUpdate)
        {
            List<object> values = new List<object>();
            // The condition-based Where overload is called here, and it fills values before
            // ToArray runs.
            string sql = "SELECT * FROM \"ForeignCurrency\"" + Where(foreignCurrencyCondition, values) + " ORDER BY \"Code\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty);
            return this.Query<BEForeignCurrency>(sql, values.ToArray());
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEForeignCurrencyCondition foreignCurrencyCondition)
        {
            List<object> values = new List<object>();
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"ForeignCurrency\"" + Where(foreignCurrencyCondition, values), values.ToArray()));
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            // Counts every currency, taking no condition.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"ForeignCurrency\""));
        }

        /// <summary>Update</summary>
        public BEForeignCurrency Update(BEForeignCurrency foreignCurrency, out int affectedCount)
        {
            // All of Columns is rewritten, including HsId.
            affectedCount = this.UpdateEntity("ForeignCurrency", foreignCurrency, Columns);
            return foreignCurrency;
        }

        #region private methods

        /// <summary>
        /// 書き込む列（Id 以外）
        /// </summary>
        private static readonly string[] Columns = new string[] { "Code", "Name", "Kana", "ISOCurrencyCode", "DecimalPlaces", "OrgId", "?HsId" };

        /// <summary>
        /// 検索条件の WHERE 句を組み立てる。
        /// </summary>
        private static string Where(BEForeignCurrencyCondition condition, List<object> values)
        {
            // Starting from "1 = 1" lets each filter begin with AND, and no filter leaves a clause
            // that matches every row.
            StringBuilder where = new StringBuilder(" WHERE 1 = 1");
            // A single Id and an Id collection can both apply, and they are ANDed together.
            if (condition != null && condition.Id != 0)
            {
                where.Append(" AND \"Id\" = ").Append(Param(values, condition.Id));
            }
            // The collection filter is added only when both an operator and a non-null collection
            // are given.
            if (condition != null && condition.IdOperator != WhereQueryOperator.None && condition.IdCollection != null)
            {
                where.Append(" AND ").Append(Compare("Id", condition.IdOperator, values, condition.IdCollection));
            }
            return where.ToString();
        }

        #endregion
    }
}
