/*
 * Lists journal headers for a number check. The private Where method builds the shared filter: a
 * date range, the excluded states, an optional number range and an optional department. IsExist
 * and Select each call it with a fresh parameter list. IsExist only asks whether any matching
 * header exists. Select returns each matching header with the number of headers that share its
 * number inside the unit chosen by the numbering mode.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// JournalNumberCheckList のデータアクセスです。
    /// </summary>
    public class DAJournalNumberCheckList : DAAccBase
    {
        /// <summary>IsExist</summary>
        public bool IsExist(BEAccCondition accCondition, JournalNumberMode journalNumberMode)
        {
            List<object> values = new List<object>();
            // Wrapping the filtered header scan in EXISTS returns a single boolean, which
            // Convert.ToBoolean turns into the result.
            return Convert.ToBoolean(this.ExecuteScalar("SELECT EXISTS (SELECT 1 FROM \"JournalHeader\" h" + Where(accCondition, values) + ")", values.ToArray()));
        }

        /// <summary>Select</summary>
        public List<BEJournalNumberCheckList> Select(BEAccCondition accCondition, JournalNumberMode journalNumberMode)
        {
            // 期間の伝票を番号順に、同じ番号の伝票の数とともに返す（番号の抜けと重複を見る）。
            // 番号は入力者の部門・月ごとに採番されるので、重複チェックなし（NonCheck）では部門・月ごとに見る（Unique は期間を通して）
            string unit = journalNumberMode == JournalNumberMode.Unique ? string.Empty : "COALESCE(h.\"InputUserBuId\", 0), h.\"Date\" / 100, ";
            // The same unit text goes into both PARTITION BY and ORDER BY, so rows are sorted by
            // the groups they were counted in, and a Count above 1 marks a repeated number within
            // its unit. Date / 100 is integer division that drops the last two digits, which gives
            // the monthly unit the comment above describes.
            List<object> values = new List<object>();
            return this.Query<BEJournalNumberCheckList>("SELECT h.\"Id\" AS \"JournalHeaderId\", h.\"Number\", h.\"Date\", h.\"JournalClass\", (count(*) OVER (PARTITION BY " + unit + "h.\"Number\"))::integer AS \"Count\" FROM \"JournalHeader\" h"
                + Where(accCondition, values) + " ORDER BY " + unit + "h.\"Number\", h.\"Date\", h.\"Id\"", values.ToArray());
        }

        #region private methods

        /// <summary>
        /// 期間・伝票番号の範囲の、削除・取消されていない伝票（部門の指定があればその部門の行のある伝票）。
        /// </summary>
        private static string Where(BEAccCondition condition, List<object> values)
        {
            // Each Param call adds its value to values, and the caller passes that list as the
            // query arguments. The three excluded states go in as one array parameter, tested with
            // = ANY.
            string where = " WHERE h.\"Date\" BETWEEN " + Param(values, condition.CalcDateFrom) + " AND " + Param(values, condition.CalcDateTo)
                + " AND NOT (h.\"State\" = ANY(" + Param(values, new[] { (int)JournalState.Erase, (int)JournalState.Cancel, (int)JournalState.Deleted }) + "))";
            // A number range applies when either end is nonzero, and a To of 0 means no upper end.
            // For example, From 100 and To 0 give Number BETWEEN 100 AND 2147483647, while From 0
            // and To 50 give 0 to 50.
            if (condition.JournalNumFrom != 0 || condition.JournalNumTo != 0)
            {
                where += " AND h.\"Number\" BETWEEN " + Param(values, condition.JournalNumFrom) + " AND " + Param(values, condition.JournalNumTo == 0 ? int.MaxValue : condition.JournalNumTo);
            }
            // This keeps headers that have at least one JournalData line for the given BuId. A
            // null BuCondition or a BuId of 0 adds no department filter.
            if (condition.BuCondition != null && condition.BuCondition.BuId != 0)
            {
                where += " AND EXISTS (SELECT 1 FROM \"JournalData\" d WHERE d.\"JournalHeaderId\" = h.\"Id\" AND d.\"BuId\" = " + Param(values, condition.BuCondition.BuId) + ")";
            }
            return where;
        }

        #endregion
    }
}
