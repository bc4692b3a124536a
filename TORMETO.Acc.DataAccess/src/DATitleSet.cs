/*
 * Keeps rows of the TitleSet table. Insert and update go through the base class with the Columns
 * list, rows are deleted one at a time by Id or all at once, and Select filters only by a single
 * Id.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// TitleSet のデータアクセスです。
    /// </summary>
    public class DATitleSet : DAAccBase
    {
        /// <summary>
        /// TitleSet のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "BookType", "Name", "BSTitle", "PLTitle", "CRTitle", "SGTitle", "SETitle", "NTTitle", "CFTitle", "CoverTitle" };

        /// <summary>Delete</summary>
        public void Delete(BETitleSet titleSet)
        {
            // Only the Id of the passed object is used.
            this.ExecuteNonQuery("DELETE FROM \"TitleSet\" WHERE \"Id\" = @p0", titleSet.Id);
        }

        /// <summary>DeleteAll</summary>
        public void DeleteAll(bool flag)
        {
            // The flag is not read; every row in TitleSet is deleted.
            this.ExecuteNonQuery("DELETE FROM \"TitleSet\"");
        }

        /// <summary>Insert</summary>
        public BETitleSet Insert(BETitleSet titleSet)
        {
            return this.InsertEntity("TitleSet", titleSet, Columns);
        }

        /// <summary>Select</summary>
        public List<BETitleSet> Select(BETitleSetCondition titleSetCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (titleSetCondition != null)
            {
                // Only the condition's single Id is passed, with operator None and no collection.
                AddIdFilter(where, values, "Id", WhereQueryOperator.None, titleSetCondition.Id, null);
            }
            // Results are ordered by Id; forUpdate locks the rows read.
            return this.Query<BETitleSet>("SELECT * FROM \"TitleSet\"" + Where(where) + " ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>Update</summary>
        public BETitleSet Update(BETitleSet titleSet, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("TitleSet", titleSet, Columns);
            return titleSet;
        }
    }
}
