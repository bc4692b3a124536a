/*
 * Answers which accounts have journal entries within a date range, all through one SQL builder,
 * UsedKmkSql. It takes distinct KmkId values from JournalData joined to JournalHeader, keeps
 * headers dated in the range whose state is not erased, cancelled or deleted, and narrows to one
 * account and to one department or department group when the condition asks. ExistsJournalData
 * wraps that query in EXISTS. The other methods return the ids in ascending order; the month-range
 * variants span from the first month's start to the last month's end.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// TotalLedger のデータアクセスです。
    /// </summary>
    public class DATotalLedger : DAAccBase
    {
        /// <summary>ExistsJournalData</summary>
        public bool ExistsJournalData(BEAccCondition accCondition)
        {
            List<object> values = new List<object>();
            // accCondition must not be null, since its Kmk and BuCondition are read in UsedKmkSql.
            // The result is true when at least one matching row exists.
            return Convert.ToBoolean(this.ExecuteScalar("SELECT EXISTS (" + UsedKmkSql(accCondition, accCondition.CalcDateFrom, accCondition.CalcDateTo, values) + ")", values.ToArray()));
        }

        /// <summary>SelectExistsCalcDataKmkId</summary>
        public List<int> SelectExistsCalcDataKmkId(BEAccCondition accCondition, List<BEMonthRange> monthRangeList)
        {
            // 期（月度の範囲）に仕訳のある科目
            List<object> values = new List<object>();
            // monthRangeList must be non-empty and in ascending order. Only the first FromDate and
            // the last ToDate are used, so any gap between months is still searched. ORDER BY 1
            // sorts by KmkId, and rows are read as BEZanCalc only to take KmkId.
            return this.Query<BEZanCalc>(UsedKmkSql(accCondition, monthRangeList[0].FromDate, monthRangeList[monthRangeList.Count - 1].ToDate, values) + " ORDER BY 1", values.ToArray()).ConvertAll(zan => zan.KmkId);
        }

        /// <summary>SelectKmkIdList</summary>
        public List<int> SelectKmkIdList(BEAccCondition accCondition, List<BEMonthRange> monthRangeList)
        {
            // Returns exactly the same ids as SelectExistsCalcDataKmkId.
            return this.SelectExistsCalcDataKmkId(accCondition, monthRangeList);
        }

        /// <summary>SelectUsedKmkId</summary>
        public List<int> SelectUsedKmkId(BEAccCondition accCondition)
        {
            List<object> values = new List<object>();
            // Same query as the month-range form, but over CalcDateFrom to CalcDateTo of the
            // condition.
            return this.Query<BEZanCalc>(UsedKmkSql(accCondition, accCondition.CalcDateFrom, accCondition.CalcDateTo, values) + " ORDER BY 1", values.ToArray()).ConvertAll(zan => zan.KmkId);
        }

        #region private methods

        /// <summary>
        /// 期間に削除・取消されていない仕訳のある科目（条件に科目・部門があればその科目・部門の行）を返す SQL。
        /// </summary>
        private static string UsedKmkSql(BEAccCondition condition, IntDate dateFrom, IntDate dateTo, List<object> values)
        {
            // BETWEEN includes both end dates. The three excluded states are bound as one int
            // array, and values receives the parameters in the order they appear in the text.
            string sql = "SELECT DISTINCT d.\"KmkId\" FROM \"JournalData\" d JOIN \"JournalHeader\" h ON h.\"Id\" = d.\"JournalHeaderId\" WHERE h.\"Date\" BETWEEN " + Param(values, dateFrom) + " AND " + Param(values, dateTo)
                + " AND NOT (h.\"State\" = ANY(" + Param(values, new[] { (int)JournalState.Erase, (int)JournalState.Cancel, (int)JournalState.Deleted }) + "))";
            // A Kmk of 0 means no account filter.
            if (condition.Kmk != 0)
            {
                sql += " AND d.\"KmkId\" = " + Param(values, condition.Kmk);
            }
            if (condition.BuCondition != null && condition.BuCondition.BuId != 0)
            {
                // A BuId of 0 turns the department filter off even for a group. With IsGroup and a
                // non-null BuGroup, any id in ExpandIdList matches; otherwise only BuId does.
                sql += " AND d.\"BuId\" = ANY(" + Param(values, condition.BuCondition.IsGroup && condition.BuCondition.BuGroup != null ? condition.BuCondition.BuGroup.ExpandIdList.ToArray() : new[] { condition.BuCondition.BuId }) + ")";
            }
            return sql;
        }

        #endregion
    }
}
