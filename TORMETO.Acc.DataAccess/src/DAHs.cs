/*
 * Stores the Hs table's rows, one per creation of distributed data. Each row carries a partner
 * code, a code, a name, a creation count and the creation and introduction times. Inserts and full
 * updates pass through the base class's InsertEntity and UpdateEntity with the shared Columns
 * list. Narrower changes, deletes and the max lookups run direct SQL keyed by Id.
 * GetMaxHsDataCreationCount and GetHsDataCreationTime read the highest count and the latest time
 * over the whole table.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Hs のデータアクセスです。
    /// </summary>
    public class DAHs : DAAccBase
    {
        /// <summary>
        /// Hs のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "PartnerCode", "Code", "Name", "Comment", "CreationCount", "CreationTime", "IntroductionTime" };

        /// <summary>BatchInsert</summary>
        public List<BEHs> BatchInsert(List<BEHs> hsList, out int affectedCount)
        {
            // Each entity is inserted on its own call in list order, and the same list is
            // returned. affectedCount is the list length, not a sum of rows reported by the
            // database.
            hsList.ForEach(item => this.InsertEntity("Hs", item, Columns));
            affectedCount = hsList.Count;
            return hsList;
        }

        /// <summary>BatchUpdateHsIntroduction</summary>
        public void BatchUpdateHsIntroduction(List<BEHs> hsList)
        {
            foreach (BEHs hs in hsList)
            {
                // Only IntroductionTime changes, one statement per entity. A list entry whose Id
                // has no row is passed over with no error.
                this.ExecuteNonQuery("UPDATE \"Hs\" SET \"IntroductionTime\" = @p0 WHERE \"Id\" = @p1", hs.IntroductionTime, hs.Id);
            }
        }

        /// <summary>ChangeCode</summary>
        public BEHs ChangeCode(BEHs hs, ref int affectedCount)
        {
            // Only Code is rewritten. affectedCount takes the row count from the database, so 0
            // means no row had that Id.
            affectedCount = this.ExecuteNonQuery("UPDATE \"Hs\" SET \"Code\" = @p0 WHERE \"Id\" = @p1", hs.Code, hs.Id);
            return hs;
        }

        /// <summary>Delete</summary>
        public void Delete(BEHs hs)
        {
            this.ExecuteNonQuery("DELETE FROM \"Hs\" WHERE \"Id\" = @p0", hs.Id);
        }

        /// <summary>GetHsDataCreationTime</summary>
        public DateTime GetHsDataCreationTime()
        {
            // 本支店のいちばん新しい分散データの作成時刻（まだ作っていなければ DateTime.MinValue）
            object value = this.ExecuteScalar("SELECT MAX(\"CreationTime\") FROM \"Hs\"");
            // MAX over an empty table gives SQL NULL, which can come back as null or DBNull, and
            // both cases are checked.
            return value == null || value == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(value);
        }

        /// <summary>GetMaxHsDataCreationCount</summary>
        public int GetMaxHsDataCreationCount()
        {
            // COALESCE turns the NULL that MAX gives on an empty table into 0, so the first
            // creation sees 0.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COALESCE(MAX(\"CreationCount\"), 0) FROM \"Hs\""));
        }

        /// <summary>Insert</summary>
        public BEHs Insert(BEHs hs)
        {
            return this.InsertEntity("Hs", hs, Columns);
        }

        /// <summary>Select</summary>
        public List<BEHs> Select(BEHsCondition hsCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (hsCondition != null)
            {
                // A null condition adds no filter, so every row is read.
                AddIdFilter(where, values, "Id", WhereQueryOperator.None, hsCondition.Id, null);
            }
            // Rows come back ordered by Code with Id as tie-break. forUpdate appends FOR UPDATE,
            // which locks the selected rows until the transaction ends.
            return this.Query<BEHs>("SELECT * FROM \"Hs\"" + Where(where) + " ORDER BY \"Code\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEHsCondition hsCondition)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (hsCondition != null)
            {
                AddIdFilter(where, values, "Id", WhereQueryOperator.None, hsCondition.Id, null);
            }
            // Builds the same filter as Select, so the count matches the rows Select would return
            // for the same condition.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"Hs\"" + Where(where), values.ToArray()));
        }

        /// <summary>Update</summary>
        public BEHs Update(BEHs hs, ref int affectedCount)
        {
            // Writes every column in Columns for the row with hs.Id. The entity itself is returned
            // unchanged.
            affectedCount = this.UpdateEntity("Hs", hs, Columns);
            return hs;
        }
    }
}
