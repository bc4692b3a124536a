/*
 * Reads voucher headers for check lists, always with the column set in SelectSql. SelectCheckList
 * filters by the condition's ranges, and SelectReverseCheckList takes given voucher IDs; both sort
 * by date, number and ID. SelectHistoryList follows OldId links back from one voucher. Its UNION
 * drops repeated rows, so the walk ends when a link is null, names no row, or loops back.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// JournalCheckList のデータアクセスです。
    /// </summary>
    public class DAJournalCheckList : DAAccBase
    {
        /// <summary>チェックリストの伝票ヘッダーの列</summary>
        private const string SelectSql = "SELECT h.\"Id\", COALESCE(h.\"OldId\", 0) AS \"OldId\", h.\"Date\", h.\"Number\", h.\"JournalClass\", h.\"State\", h.\"InputAreaUserId\", h.\"InputDateTime\" FROM \"JournalHeader\" h";

        /// <summary>SelectCheckList</summary>
        public List<BEJournalCheckListHeader> SelectCheckList(CheckListType checkListType, BEAccCondition accCondition, JournalNumberMode journalNumberMode)
        {
            // 期間（指定があれば入力日・伝票番号・入力者）の伝票。削除行を含めるときは削除・取消された伝票も
            List<object> values = new List<object>();
            // The date range always applies. The Erase, Cancel and Deleted states are excluded
            // unless IsDelLine asks for deleted lines.
            string where = " WHERE h.\"Date\" BETWEEN " + Param(values, accCondition.CalcDateFrom) + " AND " + Param(values, accCondition.CalcDateTo);
            if (!accCondition.OtherCondition.IsDelLine)
            {
                where += " AND NOT (h.\"State\" = ANY(" + Param(values, new[] { (int)JournalState.Erase, (int)JournalState.Cancel, (int)JournalState.Deleted }) + "))";
            }
            // An empty upper input date becomes 99991231, so giving only a lower bound leaves the
            // range open above. The filter is skipped when both dates are empty.
            if (accCondition.InputDateFrom != IntDate.Empty || accCondition.InputDateTo != IntDate.Empty)
            {
                where += " AND to_char(h.\"InputDateTime\", 'YYYYMMDD')::integer BETWEEN " + Param(values, accCondition.InputDateFrom) + " AND " + Param(values, accCondition.InputDateTo == IntDate.Empty ? new IntDate(99991231) : accCondition.InputDateTo);
            }
            // Zero in both bounds skips this filter. A zero upper bound becomes int.MaxValue, so
            // from 100 to 0 means 100 and above.
            if (accCondition.JournalNumFrom != 0 || accCondition.JournalNumTo != 0)
            {
                where += " AND h.\"Number\" BETWEEN " + Param(values, accCondition.JournalNumFrom) + " AND " + Param(values, accCondition.JournalNumTo == 0 ? int.MaxValue : accCondition.JournalNumTo);
            }
            if (accCondition.InputUser != 0)
            {
                where += " AND h.\"InputAreaUserId\" = " + Param(values, accCondition.InputUser);
            }
            // OldId comes back as 0 for vouchers that replaced none, because SelectSql coalesces
            // it.
            return this.Query<BEJournalCheckListHeader>(SelectSql + where + " ORDER BY h.\"Date\", h.\"Number\", h.\"Id\"", values.ToArray());
        }

        /// <summary>SelectReverseCheckList</summary>
        public List<BEJournalCheckListHeader> SelectReverseCheckList(List<int> intList)
        {
            // Only vouchers whose IDs are in intList are returned. An empty list returns no rows.
            return this.Query<BEJournalCheckListHeader>(SelectSql + " WHERE h.\"Id\" = ANY(@p0) ORDER BY h.\"Date\", h.\"Number\", h.\"Id\"", intList.ToArray());
        }

        /// <summary>SelectHistoryList</summary>
        public List<BEJournalCheckListHeader> SelectHistoryList(int journalHeaderId)
        {
            // 修正前の伝票（OldId）をたどった履歴を、古い順に返す
            return this.Query<BEJournalCheckListHeader>("WITH RECURSIVE chain AS (SELECT \"Id\", \"OldId\" FROM \"JournalHeader\" WHERE \"Id\" = @p0 "
                + "UNION SELECT o.\"Id\", o.\"OldId\" FROM \"JournalHeader\" o JOIN chain c ON o.\"Id\" = c.\"OldId\") "
                + SelectSql + " WHERE h.\"Id\" IN (SELECT \"Id\" FROM chain) ORDER BY h.\"InputDateTime\", h.\"Id\"", journalHeaderId);
        }
    }
}
