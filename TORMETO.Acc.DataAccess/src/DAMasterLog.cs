/*
 * Writes MasterLog rows one at a time using a fixed column list, reports whether any log row names
 * a given user id, and reads log rows, optionally filtered by Id and locked for update, in id
 * order.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// MasterLog のデータアクセスです。
    /// </summary>
    public class DAMasterLog : DAAccBase
    {
        /// <summary>
        /// MasterLog のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "?UserId", "Kind", "Type", "NewCode", "NewFormalName", "NewName", "NewParentCode", "OldCode", "OldFormalName", "OldParentCode", "OldName" };

        /// <summary>BatchInsert</summary>
        public List<BEMasterLog> BatchInsert(List<BEMasterLog> masterLogList, bool forUpdate, out int affectedCount)
        {
            // Inserts each item separately, in list order, with the same column list.
            masterLogList.ForEach(item => this.InsertEntity("MasterLog", item, Columns));
            // The count reported is the list length, not a total of the rows each insert reports.
            affectedCount = masterLogList.Count;
            return masterLogList;
        }

        /// <summary>ContainsAreaUserId</summary>
        public bool ContainsAreaUserId(int areaUserId)
        {
            // The query returns a row only when a matching log row exists, so a non-null result
            // means the user id appears in the log.
            return this.ExecuteScalar("SELECT 1 FROM \"MasterLog\" WHERE \"UserId\" = @p0 LIMIT 1", areaUserId) != null;
        }

        /// <summary>Select</summary>
        public List<BEMasterLog> Select(BEMasterLogCondition masterLogCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (masterLogCondition != null)
            {
                // Only the condition's Id is used as a filter. A null condition adds none, so
                // every row is read.
                AddIdFilter(where, values, "Id", WhereQueryOperator.None, masterLogCondition.Id, null);
            }
            // FOR UPDATE is appended after ORDER BY, which locks the selected rows when forUpdate
            // is true.
            return this.Query<BEMasterLog>("SELECT * FROM \"MasterLog\"" + Where(where) + " ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }
    }
}
