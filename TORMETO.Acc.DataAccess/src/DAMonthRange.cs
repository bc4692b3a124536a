/*
 * Reads and replaces the table of accounting month ranges. Delete empties it and BatchInsert
 * writes the new ranges. Select returns them in OrderNumber order, with an optional Id filter and
 * lock. SyncCache only returns the row count.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// MonthRange のデータアクセスです。
    /// </summary>
    public class DAMonthRange : DAAccBase
    {
        /// <summary>
        /// 月度 のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "Month", "Year", "State", "FromDate", "ToDate", "QuarterMode", "HalfMode", "OrderNumber" };

        /// <summary>BatchInsert</summary>
        public List<BEMonthRange> BatchInsert(List<BEMonthRange> monthRangeList)
        {
            monthRangeList.ForEach(monthRange => this.InsertEntity("MonthRange", monthRange, Columns));
            return monthRangeList;
        }

        /// <summary>Delete</summary>
        public void Delete()
        {
            // Deletes all month ranges at once; this class has no per-row delete.
            this.ExecuteNonQuery("DELETE FROM \"MonthRange\"");
        }

        /// <summary>Select</summary>
        public List<BEMonthRange> Select(BEMonthRangeCondition monthRangeCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (monthRangeCondition != null)
            {
                // A null condition adds no filter and returns every range.
                AddIdFilter(where, values, "Id", WhereQueryOperator.None, monthRangeCondition.Id, null);
            }
            return this.Query<BEMonthRange>("SELECT * FROM \"MonthRange\"" + Where(where) + " ORDER BY \"OrderNumber\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            // The count(*) result is converted to int and returned.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"MonthRange\""));
        }
    }
}
