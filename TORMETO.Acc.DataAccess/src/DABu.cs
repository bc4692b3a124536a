/*
 * Reads and writes the Bu department table through the base class helpers, with Columns naming the
 * fields that InsertEntity and UpdateEntity handle. Searches build their WHERE clause in BuWhere
 * from an id filter on the condition, and Select can lock the rows it returns. The batch methods
 * issue one statement per item in list order and return the same list. Code changes, deletes and
 * the HsId clearing are single UPDATE or DELETE statements.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Bu のデータアクセスです。
    /// </summary>
    public class DABu : DAAccBase
    {
        /// <summary>
        /// 部門 のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "?HsId", "Code", "ExtendedCode", "Name", "?OrgId", "Deletable", "BuLockType", "Kana", "TaxCategory", "Reserve1", "Reserve2", "Reserve3", "Operation" };

        /// <summary>
        /// 部門の検索条件を WHERE 句にする。
        /// </summary>
        private static string BuWhere(BEBuCondition condition, List<object> values)
        {
            List<string> where = new List<string>();
            if (condition != null)
            {
                // A null condition adds no filter, so every row is read or counted.
                AddIdFilter(where, values, "Id", condition.IdOperator, condition.Id, condition.IdCollection);
            }
            return Where(where);
        }

        /// <summary>AdjustCodeLengthFillZero</summary>
        public void AdjustCodeLengthFillZero(int newCodeLength)
        {
            // Only purely numeric codes shorter than the new length are padded with leading zeros;
            // for example, Code "12" with length 4 becomes "0012". ExtendedCode on those rows is
            // padded to the same length.
            this.ExecuteNonQuery("UPDATE \"Bu\" SET \"Code\" = lpad(\"Code\", @p0, '0'), \"ExtendedCode\" = lpad(\"ExtendedCode\", @p0, '0') " +
                "WHERE @p1 AND length(\"Code\") < @p0 AND \"Code\" ~ '^[0-9]+$'", newCodeLength, true);
        }

        /// <summary>BatchClearHsID</summary>
        public void BatchClearHsID(int hsID)
        {
            // Every department pointing at the given head/branch id loses that reference.
            this.ExecuteNonQuery("UPDATE \"Bu\" SET \"HsId\" = NULL WHERE \"HsId\" = @p0", hsID);
        }

        /// <summary>BatchInsert</summary>
        public List<BEBu> BatchInsert(List<BEBu> buList, out int affectedCount)
        {
            // Each item goes through Insert. affectedCount is the list size, not a count reported
            // by the database.
            buList.ForEach(bu => this.Insert(bu));
            affectedCount = buList.Count;
            return buList;
        }

        /// <summary>BatchUpdateOperation</summary>
        public List<BEBu> BatchUpdateOperation(List<BEBu> buList, ref int affectedCount)
        {
            foreach (var item in buList)
            {
                // affectedCount is added to, so the caller's starting value is kept and each
                // updated row raises it.
                affectedCount += this.ExecuteNonQuery("UPDATE \"Bu\" SET \"Operation\" = @p0 WHERE \"Id\" = @p1", item.Operation, item.Id);
            }
            return buList;
        }

        /// <summary>BatchUpdateOrgId</summary>
        public List<BEBu> BatchUpdateOrgId(List<BEBu> buList)
        {
            foreach (var item in buList)
            {
                // OrgId is written as given, and no row count is returned.
                this.ExecuteNonQuery("UPDATE \"Bu\" SET \"OrgId\" = @p0 WHERE \"Id\" = @p1", item.OrgId, item.Id);
            }
            return buList;
        }

        /// <summary>BatchUpdateTaxCategory</summary>
        public List<BEBu> BatchUpdateTaxCategory(List<BEBu> buList, ref int affectedCount)
        {
            foreach (var item in buList)
            {
                affectedCount += this.ExecuteNonQuery("UPDATE \"Bu\" SET \"TaxCategory\" = @p0 WHERE \"Id\" = @p1", item.TaxCategory, item.Id);
            }
            return buList;
        }

        /// <summary>ChangeCode</summary>
        public BEBu ChangeCode(BEBu bu, out int affectedCount)
        {
            // affectedCount is 0 when no row has that Id.
            affectedCount = this.ExecuteNonQuery("UPDATE \"Bu\" SET \"Code\" = @p0 WHERE \"Id\" = @p1", bu.Code, bu.Id);
            return bu;
        }

        /// <summary>ChangeExtendedCode</summary>
        public BEBu ChangeExtendedCode(BEBu bu, out int affectedCount)
        {
            affectedCount = this.ExecuteNonQuery("UPDATE \"Bu\" SET \"ExtendedCode\" = @p0 WHERE \"Id\" = @p1", bu.ExtendedCode, bu.Id);
            return bu;
        }

        /// <summary>Delete</summary>
        public void Delete(BEBu bu)
        {
            this.ExecuteNonQuery("DELETE FROM \"Bu\" WHERE \"Id\" = @p0", bu.Id);
        }

        /// <summary>Insert</summary>
        public BEBu Insert(BEBu bu)
        {
            return this.InsertEntity("Bu", bu, Columns);
        }

        /// <summary>Select</summary>
        public List<BEBu> Select(BEBuCondition buCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // With forUpdate the selected rows are locked until the transaction ends.
            return this.Query<BEBu>("SELECT * FROM \"Bu\"" + BuWhere(buCondition, values) + " ORDER BY \"Code\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEBuCondition buCondition)
        {
            List<object> values = new List<object>();
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"Bu\"" + BuWhere(buCondition, values), values.ToArray()));
        }

        /// <summary>SelectNotDeletableBu</summary>
        public List<BEBu> SelectNotDeletableBu(bool byCache)
        {
            // A NULL Deletable counts as deletable, so only rows explicitly false are returned, in
            // Code order.
            return this.Query<BEBu>("SELECT * FROM \"Bu\" WHERE NOT COALESCE(\"Deletable\", true) ORDER BY \"Code\"");
        }

        /// <summary>SelectNotDeletableBuId</summary>
        public List<int> SelectNotDeletableBuId(bool byCache)
        {
            // Ids come in the same Code order as SelectNotDeletableBu.
            return this.SelectNotDeletableBu(byCache).ConvertAll(bu => bu.Id);
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            // Returns the current row count of the table.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"Bu\""));
        }

        /// <summary>Update</summary>
        public BEBu Update(BEBu bu, out int affectedCount)
        {
            // affectedCount is whatever UpdateEntity reports for the row.
            affectedCount = this.UpdateEntity("Bu", bu, Columns);
            return bu;
        }
    }
}
