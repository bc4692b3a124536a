/*
 * Runs the bulk maintenance SQL for the accounting database: batch approval of journals, logical
 * and physical deletion, removing labels and stamps over a date range, and clearing or deleting
 * references before account, sub-account or department rows are removed. The journal methods build
 * their filter through JournalTargetWhere, and the approval methods build theirs through
 * ApproveTargetWhere, which calls it. A count method and the action that matches it therefore
 * select the same headers when given the same arguments. Each command's parameter list is filled
 * in the order its placeholders are created, and it is passed to the command as one array. The
 * orphan sweeps, such as the ones for unions, bank transfers and list entries, only remove rows
 * that are unreferenced when they run, so they belong after the deletes that orphan those rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Maintenance のデータアクセスです。
    /// </summary>
    public class DAMaintenance : DAAccBase
    {
        /// <summary>ApproveJournal</summary>
        public void ApproveJournal(BEJournalApprove journalApprove, bool forUpdate, BEMaintenanceJournalCondition maintenanceJournalCondition, bool approvalUserMode, IntDate journalLockDate, JournalClass journalLockJournalClass)
        {
            // BEJournal.Approve と同じく、そのランクの承認者と承認日時を記録し、承認ランクを最も下位の承認済みランクにする。
            // forUpdate（会社の必要な承認ランクに届いた）なら承認待ちの伝票を登録済みにする
            int rank = (int)journalApprove.ApprovalRank;
            // This list collects the parameter values for both the WHERE clause and the SET
            // clause, so the SET placeholders continue the numbering the WHERE builder began.
            List<object> values = new List<object>();
            // Excludes headers that already have an approver at this rank, so running the method
            // again leaves rows that are already approved unchanged.
            string where = ApproveTargetWhere(values, journalApprove, maintenanceJournalCondition, journalLockDate, journalLockJournalClass);
            string user = Param(values, journalApprove.ApprovalAreaUserId);
            string time = Param(values, journalApprove.ApprovalDateTime);
            List<string> ranks = new List<string>();
            // Builds the WHEN arms for ranks 1 to 4 in order, so the CASE takes the first arm that
            // holds.
            for (int i = 1; i <= 4; i++)
            {
                // The arm for the rank being approved is always true, because the SET expressions
                // read the row as it was before the update. For example, if rank is 3 and only
                // user 2 was already set, arm 1 is false, arm 2 is true and ApprovalRank becomes
                // 2. With users 1 and 2 empty, it becomes 3.
                ranks.Add("WHEN " + (i == rank ? "true" : "h.\"ApprovalAreaUserId" + i + "\" IS NOT NULL") + " THEN " + i);
            }
            // State changes only when forUpdate is true and the header is still in the Unrgt
            // state, in which case it moves to Rgt. Every other state is written back as it was.
            this.ExecuteNonQuery("UPDATE \"JournalHeader\" h SET \"ApprovalAreaUserId" + rank + "\" = " + user + ", \"ApprovalDateTime" + rank + "\" = " + time +
                ", \"ApprovalRank\" = CASE " + string.Join(" ", ranks) + " ELSE 0 END, \"State\" = CASE WHEN " + Param(values, forUpdate) + " AND h.\"State\" = " + Param(values, (int)JournalState.Unrgt) +
                " THEN " + Param(values, (int)JournalState.Rgt) + " ELSE h.\"State\" END, \"UpdateTime\" = now() WHERE " + where, values.ToArray());
        }

        /// <summary>BatchDeleteBeginningBalance</summary>
        public void BatchDeleteBeginningBalance(int buId)
        {
            // 期首残高は日付 0（IntDate.Empty）の日付残高
            this.ExecuteNonQuery("DELETE FROM \"DateZan\" WHERE \"BuId\" = @p0 AND \"Date\" = 0", buId);
        }

        /// <summary>BatchDeleteBeginningBalanceFCInfo</summary>
        public void BatchDeleteBeginningBalanceFCInfo(int buId)
        {
            // Removes the foreign-currency rows kept alongside the beginning balances, which use
            // the same date-0 rule.
            this.ExecuteNonQuery("DELETE FROM \"DateZanFCInfo\" WHERE \"BuId\" = @p0 AND \"Date\" = 0", buId);
        }

        /// <summary>BatchDeleteBu</summary>
        public void BatchDeleteBu(int buId)
        {
            // Removes only the department row. The other BuId-keyed deletes and reference updates
            // in this class cover its related data.
            this.ExecuteNonQuery("DELETE FROM \"Bu\" WHERE \"Id\" = @p0", buId);
        }

        /// <summary>BatchDeleteBudget</summary>
        public void BatchDeleteBudget(int buId)
        {
            // Deletes every budget row for the department, whatever account or sub-account it
            // belongs to.
            this.ExecuteNonQuery("DELETE FROM \"Budget\" WHERE \"BuId\" = @p0", buId);
        }

        /// <summary>BatchDeleteHojo</summary>
        public void BatchDeleteHojo(List<int> intList)
        {
            // The ids are sent as an array for ANY. An empty list matches no row and deletes
            // nothing.
            this.ExecuteNonQuery("DELETE FROM \"Hojo\" WHERE \"Id\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>BatchDeleteHojoUnion</summary>
        public void BatchDeleteHojoUnion()
        {
            // Deletes unions that no Hojo row points at. It should run after BatchDeleteHojo so
            // that unions orphaned by that delete are included.
            this.ExecuteNonQuery("DELETE FROM \"HojoUnion\" u WHERE NOT EXISTS (SELECT 1 FROM \"Hojo\" h WHERE h.\"HojoUnionId\" = u.\"Id\")");
        }

        /// <summary>BatchDeleteJournalNumber</summary>
        public void BatchDeleteJournalNumber(int buId)
        {
            // Removes the department's journal number counters.
            this.ExecuteNonQuery("DELETE FROM \"JournalNumber\" WHERE \"BuId\" = @p0", buId);
        }

        /// <summary>BatchDeleteKmk</summary>
        public void BatchDeleteKmk(List<int> intList)
        {
            // References to these accounts held in other tables are cleared by the DeleteRefKmk
            // and UpdateRefKmk methods.
            this.ExecuteNonQuery("DELETE FROM \"Kmk\" WHERE \"Id\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>部門のマスターロックを削除します（部門の一括削除から）。</summary>
        public void BatchDeleteMasterLock(int buId)
        {
            // Matches locks by LockBuId only. The overload below matches them by LockKmkId.
            this.ExecuteNonQuery("DELETE FROM \"MasterLock\" WHERE \"LockBuId\" = @p0", buId);
        }

        /// <summary>勘定科目のマスターロックを削除します（勘定科目の一括削除が削除する科目 ID を渡す）。</summary>
        public void BatchDeleteMasterLock(List<int> intList)
        {
            // An empty id list removes nothing.
            this.ExecuteNonQuery("DELETE FROM \"MasterLock\" WHERE \"LockKmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>BatchDeletePastZan</summary>
        public void BatchDeletePastZan(int buId)
        {
            // Deletes every past-balance row of the department.
            this.ExecuteNonQuery("DELETE FROM \"PastZan\" WHERE \"BuId\" = @p0", buId);
        }

        /// <summary>日付の範囲の伝票の摘要からフセンを外します。</summary>
        public void BatchEraseLabel(BEMaintenanceJournalCondition maintenanceJournalCondition)
        {
            List<object> values = new List<object>();
            // Only the date range filters here: the lock date and minHistoryDate are Empty and the
            // state list is null, so headers in any state, deleted ones included, are covered. A
            // missing DateFrom or DateTo leaves that end of the range open.
            string where = JournalTargetWhere(values, maintenanceJournalCondition.DateFrom, maintenanceJournalCondition.DateTo, IntDate.Empty, default(JournalClass), IntDate.Empty, null);
            // Joins each remark to its header so the date filter on h applies. Rows that already
            // have no label are skipped and not rewritten.
            this.ExecuteNonQuery("UPDATE \"JournalRem\" r SET \"LabelId\" = NULL FROM \"JournalHeader\" h WHERE h.\"Id\" = r.\"JournalHeaderId\" AND r.\"LabelId\" IS NOT NULL AND " + where, values.ToArray());
        }

        /// <summary>BatchEraseLogicalDeletedData</summary>
        public void BatchEraseLogicalDeletedData(IntDate fromDate, IntDate toDate, IntDate journalLockDate, JournalClass journalLockJournalClass, IntDate minHistoryDate)
        {
            // Passing DeletedStates limits the physical delete to headers already erased,
            // cancelled or deleted. Live journals in the range stay.
            this.DeleteJournals(fromDate, toDate, journalLockDate, journalLockJournalClass, minHistoryDate, DeletedStates);
        }

        /// <summary>日付の範囲の伝票の仕訳データからスタンプを外します。</summary>
        public void BatchEraseStamp(BEMaintenanceJournalCondition maintenanceJournalCondition)
        {
            // Uses the same filter as BatchEraseLabel: the date range only, with headers in every
            // state.
            List<object> values = new List<object>();
            string where = JournalTargetWhere(values, maintenanceJournalCondition.DateFrom, maintenanceJournalCondition.DateTo, IntDate.Empty, default(JournalClass), IntDate.Empty, null);
            // Only detail rows with a nonzero stamp are updated. Their headers must match the date
            // filter.
            this.ExecuteNonQuery("UPDATE \"JournalData\" d SET \"Stamp\" = 0 FROM \"JournalHeader\" h WHERE h.\"Id\" = d.\"JournalHeaderId\" AND d.\"Stamp\" <> 0 AND " + where, values.ToArray());
        }

        /// <summary>BatchUpdateConnectionKmk</summary>
        public void BatchUpdateConnectionKmk(List<int> intList)
        {
            // Clears the connection link on any account that points at an account being deleted,
            // so no remaining account refers to a removed id.
            this.ExecuteNonQuery("UPDATE \"Kmk\" SET \"ConnectionKmkId\" = NULL WHERE \"ConnectionKmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>ClearMasterOrgId</summary>
        public void ClearMasterOrgId()
        {
            // Runs three UPDATE statements in one command, clearing OrgId on every row of Kmk,
            // Hojo and Bu with no filter.
            this.ExecuteNonQuery("UPDATE \"Kmk\" SET \"OrgId\" = NULL; UPDATE \"Hojo\" SET \"OrgId\" = NULL; UPDATE \"Bu\" SET \"OrgId\" = NULL");
        }

        /// <summary>DeleteNotRefKmkRemEntry</summary>
        public void DeleteNotRefKmkRemEntry()
        {
            // Deletes a remark entry when either side names an account that no longer exists. A
            // side whose id is NULL never triggers the delete.
            this.ExecuteNonQuery("DELETE FROM \"RemEntry\" e WHERE (e.\"EntryDrKmkId\" IS NOT NULL AND NOT EXISTS (SELECT 1 FROM \"Kmk\" k WHERE k.\"Id\" = e.\"EntryDrKmkId\")) OR (e.\"EntryCrKmkId\" IS NOT NULL AND NOT EXISTS (SELECT 1 FROM \"Kmk\" k WHERE k.\"Id\" = e.\"EntryCrKmkId\"))");
        }

        /// <summary>DeleteRefHojoBankTransfer</summary>
        public void DeleteRefHojoBankTransfer()
        {
            // 補助科目が無くなった補助科目共通の振込先を削除する
            this.ExecuteNonQuery("DELETE FROM \"BankTransfer\" b WHERE b.\"HojoUnionId\" IS NOT NULL AND NOT EXISTS (SELECT 1 FROM \"Hojo\" h WHERE h.\"HojoUnionId\" = b.\"HojoUnionId\")");
        }

        /// <summary>DeleteRefHojoBudget</summary>
        public void DeleteRefHojoBudget(List<int> intList)
        {
            // Deletes the budgets kept per sub-account for the given sub-account ids.
            this.ExecuteNonQuery("DELETE FROM \"Budget\" WHERE \"HojoId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>DeleteRefHojoPastZan</summary>
        public void DeleteRefHojoPastZan(List<int> intList)
        {
            // Deletes the past balances kept per sub-account for the given sub-account ids.
            this.ExecuteNonQuery("DELETE FROM \"PastZan\" WHERE \"HojoId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>DeleteRefKmkBudget</summary>
        public void DeleteRefKmkBudget(List<int> intList)
        {
            // Deletes every budget row for the given account ids, including rows that also carry a
            // sub-account.
            this.ExecuteNonQuery("DELETE FROM \"Budget\" WHERE \"KmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>DeleteRefKmkFinancialStatementsRetroaction</summary>
        public void DeleteRefKmkFinancialStatementsRetroaction(List<int> intList)
        {
            // Deletes the financial-statement retroaction rows for the given accounts.
            this.ExecuteNonQuery("DELETE FROM \"FinancialStatementsRetroaction\" WHERE \"KmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>DeleteRefKmkPastZan</summary>
        public void DeleteRefKmkPastZan(List<int> intList)
        {
            // Deletes the past balances kept for the given account ids.
            this.ExecuteNonQuery("DELETE FROM \"PastZan\" WHERE \"KmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>GetApproveTargetCount</summary>
        public int GetApproveTargetCount(BEJournalApprove journalApprove, BEMaintenanceJournalCondition maintenanceJournalCondition, bool approvalUserMode, IntDate journalLockDate, JournalClass journalLockJournalClass)
        {
            // Builds its filter with the same helper and arguments as ApproveJournal, so the count
            // equals the number of headers that call would update at that moment.
            List<object> values = new List<object>();
            string where = ApproveTargetWhere(values, journalApprove, maintenanceJournalCondition, journalLockDate, journalLockJournalClass);
            // count(*) always returns one row, and its value is converted to int.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"JournalHeader\" h WHERE " + where, values.ToArray()));
        }

        /// <summary>GetDateZanFCInfoUsedKmkList</summary>
        public List<int> GetDateZanFCInfoUsedKmkList()
        {
            // Returns the account ids that appear in the foreign-currency balance table, each once
            // and in ascending order.
            List<int> ids = new List<int>();
            // Because NULL KmkId values are filtered out, GetInt32 never reads a null. DISTINCT
            // removes repeated ids.
            using (DbCommand command = this.CreateCommand("SELECT DISTINCT \"KmkId\" FROM \"DateZanFCInfo\" WHERE \"KmkId\" IS NOT NULL ORDER BY 1"))
            using (DbDataReader reader = command.ExecuteReader())
            {
                // Reads every row. The list stays empty if the table has no account ids.
                while (reader.Read())
                {
                    ids.Add(reader.GetInt32(0));
                }
            }
            return ids;
        }

        /// <summary>GetDateZanUsedKmkList</summary>
        public List<int> GetDateZanUsedKmkList()
        {
            // Same as the foreign-currency version, but reads the date balance table.
            List<int> ids = new List<int>();
            // DISTINCT with ORDER BY 1 gives each used account id once, in ascending order.
            using (DbCommand command = this.CreateCommand("SELECT DISTINCT \"KmkId\" FROM \"DateZan\" WHERE \"KmkId\" IS NOT NULL ORDER BY 1"))
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    ids.Add(reader.GetInt32(0));
                }
            }
            return ids;
        }

        /// <summary>LogicalDeleteJournal</summary>
        public void LogicalDeleteJournal(BEMaintenanceJournalCondition maintenanceJournalCondition, IntDate journalLockDate, JournalClass journalLockJournalClass, int areaUserId, int buId)
        {
            // 仕訳の削除と同じく、通常の伝票は削除（二重線）、承認待ちの伝票は取消にして、削除した利用者と時刻を残す
            List<object> values = new List<object>();
            // LiveStates limits this to registered and unregistered headers, and the journal lock
            // filter applies. Passing Empty for minHistoryDate turns off the retention filter.
            string where = JournalTargetWhere(values, maintenanceJournalCondition.DateFrom, maintenanceJournalCondition.DateTo, journalLockDate, journalLockJournalClass, IntDate.Empty, LiveStates);
            // LiveStates lets only Unrgt and Rgt through, so Unrgt becomes Cancel and Rgt becomes
            // Erase. A user or department id of 0 is stored as NULL, not 0. HsId is cleared on
            // every header that matches.
            this.ExecuteNonQuery("UPDATE \"JournalHeader\" h SET \"State\" = CASE WHEN h.\"State\" = " + Param(values, (int)JournalState.Unrgt) + " THEN " + Param(values, (int)JournalState.Cancel) +
                " ELSE " + Param(values, (int)JournalState.Erase) + " END, \"DeleteAreaUserId\" = " + Param(values, areaUserId == 0 ? null : areaUserId) +
                ", \"DeleteUserBuId\" = " + Param(values, buId == 0 ? null : buId) + ", \"DeleteDateTime\" = now(), \"HsId\" = NULL, \"UpdateTime\" = now() WHERE " + where, values.ToArray());
        }

        /// <summary>PhysicalDeleteJournal</summary>
        public void PhysicalDeleteJournal(BEMaintenanceJournalCondition maintenanceJournalCondition, IntDate journalLockDate, JournalClass journalLockJournalClass, IntDate minHistoryDate)
        {
            // A null state list removes rows in any state, live ones included, while
            // minHistoryDate keeps headers updated on or after that date.
            this.DeleteJournals(maintenanceJournalCondition.DateFrom, maintenanceJournalCondition.DateTo, journalLockDate, journalLockJournalClass, minHistoryDate, null);
        }

        /// <summary>SelectDateZanFCInfoUsedHojoList</summary>
        public List<int> SelectDateZanFCInfoUsedHojoList()
        {
            // Returns the distinct non-null sub-account ids used in the foreign-currency balances,
            // in ascending order.
            List<int> ids = new List<int>();
            using (DbCommand command = this.CreateCommand("SELECT DISTINCT \"HojoId\" FROM \"DateZanFCInfo\" WHERE \"HojoId\" IS NOT NULL ORDER BY 1"))
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    ids.Add(reader.GetInt32(0));
                }
            }
            return ids;
        }

        /// <summary>SelectDateZanUsedHojoList</summary>
        public List<int> SelectDateZanUsedHojoList()
        {
            // Returns the distinct non-null sub-account ids used in the date balances, in
            // ascending order.
            List<int> ids = new List<int>();
            using (DbCommand command = this.CreateCommand("SELECT DISTINCT \"HojoId\" FROM \"DateZan\" WHERE \"HojoId\" IS NOT NULL ORDER BY 1"))
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    ids.Add(reader.GetInt32(0));
                }
            }
            return ids;
        }

        /// <summary>SelectJournalUsedHojoList</summary>
        public List<int> SelectJournalUsedHojoList()
        {
            // Returns the sub-account ids used in journal details, whether as the sub-account or
            // as the matching sub-account.
            List<int> ids = new List<int>();
            // UNION removes duplicates across both columns, so an id used in both places appears
            // once. The ORDER BY sorts the combined result.
            using (DbCommand command = this.CreateCommand("SELECT \"HojoId\" FROM \"JournalData\" WHERE \"HojoId\" IS NOT NULL UNION SELECT \"MatchHojoId\" FROM \"JournalData\" WHERE \"MatchHojoId\" IS NOT NULL ORDER BY 1"))
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    ids.Add(reader.GetInt32(0));
                }
            }
            return ids;
        }

        /// <summary>SelectLogicalDeleteTargetCount</summary>
        public int SelectLogicalDeleteTargetCount(BEMaintenanceJournalCondition maintenanceJournalCondition, IntDate journalLockDate, JournalClass journalLockJournalClass)
        {
            // Uses the same filter as LogicalDeleteJournal, so the count is the number of headers
            // it would mark.
            List<object> values = new List<object>();
            string where = JournalTargetWhere(values, maintenanceJournalCondition.DateFrom, maintenanceJournalCondition.DateTo, journalLockDate, journalLockJournalClass, IntDate.Empty, LiveStates);
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"JournalHeader\" h WHERE " + where, values.ToArray()));
        }

        /// <summary>SelectPhysicalDeleteTargetCount</summary>
        public int SelectPhysicalDeleteTargetCount(BEMaintenanceJournalCondition maintenanceJournalCondition, IntDate journalLockDate, JournalClass journalLockJournalClass, IntDate minHistoryDate)
        {
            // Uses the same filter as PhysicalDeleteJournal, with every state and the retention
            // cutoff, so the count matches the rows it would remove.
            List<object> values = new List<object>();
            string where = JournalTargetWhere(values, maintenanceJournalCondition.DateFrom, maintenanceJournalCondition.DateTo, journalLockDate, journalLockJournalClass, minHistoryDate, null);
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"JournalHeader\" h WHERE " + where, values.ToArray()));
        }

        /// <summary>UpdateAreaUserBu</summary>
        public void UpdateAreaUserBu(int buId)
        {
            // Leaves the users in place and only detaches them from the department by setting BuId
            // to NULL.
            this.ExecuteNonQuery("UPDATE \"AccAreaUser\" SET \"BuId\" = NULL WHERE \"BuId\" = @p0", buId);
        }

        /// <summary>UpdateCashFlowJournal</summary>
        public void UpdateCashFlowJournal(List<BEJournal> journalList)
        {
            // 仕訳明細ごとに、キャッシュ・フローの資金取引・損益取引・消費税自動計算の区分を書く
            foreach (BEJournalData data in journalList.SelectMany(journal => journal.JournalDataList))
            {
                // Issues one UPDATE per detail line, keyed by the detail's Id. Journals with an
                // empty detail list add no statements.
                this.ExecuteNonQuery("UPDATE \"JournalData\" SET \"CfFundTradeMode\" = @p0, \"CfPLTradeMode\" = @p1, \"CfAutoCalcTaxMode\" = @p2 WHERE \"Id\" = @p3",
                    data.CfFundTradeMode, data.CfPLTradeMode, data.CfAutoCalcTaxMode, data.Id);
            }
        }

        /// <summary>UpdateFinancingJournal</summary>
        public void UpdateFinancingJournal(List<BEJournal> journalList)
        {
            // 仕訳明細ごとに、資金繰りの資金取引の区分を書く
            foreach (BEJournalData data in journalList.SelectMany(journal => journal.JournalDataList))
            {
                // Writes one detail per statement, keyed by the detail's Id. Only
                // FinancingTradeMode changes.
                this.ExecuteNonQuery("UPDATE \"JournalData\" SET \"FinancingTradeMode\" = @p0 WHERE \"Id\" = @p1", data.FinancingTradeMode, data.Id);
            }
        }

        /// <summary>UpdateJournalNumber</summary>
        public void UpdateJournalNumber(BEJournalNumber journalNumber, JournalNumberMode journalNumberMode)
        {
            // 保守で編集したカウンタ（期通しと月別の 13 個）をそのまま書く。呼び出し側は NonCheck では呼ばない
            this.ExecuteNonQuery("UPDATE \"JournalNumber\" SET \"Numbers\" = @p0, \"UpdateTime\" = now() WHERE \"Id\" = @p1", journalNumber.Numbers, journalNumber.Id);
        }

        /// <summary>UpdateRefBuListCondition</summary>
        public void UpdateRefBuListCondition(int buId)
        {
            // Deletes the list-condition entries that reference the department instead of updating
            // them.
            this.ExecuteNonQuery("DELETE FROM \"ListConditionEntry\" WHERE \"EntryBuId\" = @p0", buId);
        }

        /// <summary>UpdateRefHojoDateZan</summary>
        public void UpdateRefHojoDateZan(List<int> intList)
        {
            // 削除する補助科目の残高を勘定科目の残高にする（期首残高は呼び出し側がこのあと削除する）
            this.ExecuteNonQuery("UPDATE \"DateZan\" SET \"HojoId\" = NULL WHERE \"HojoId\" = ANY(@p0) AND \"Date\" <> 0", intList.ToArray());
        }

        /// <summary>UpdateRefHojoDateZanFCInfo</summary>
        public void UpdateRefHojoDateZanFCInfo(List<int> intList)
        {
            // Date-0 rows (beginning balances) keep their HojoId and are not folded into the
            // account.
            this.ExecuteNonQuery("UPDATE \"DateZanFCInfo\" SET \"HojoId\" = NULL WHERE \"HojoId\" = ANY(@p0) AND \"Date\" <> 0", intList.ToArray());
        }

        /// <summary>UpdateRefHojoJournal</summary>
        public void UpdateRefHojoJournal(List<int> intList)
        {
            // Each column is cleared independently. For example, with HojoId 5, MatchHojoId 7 and
            // the list [5], HojoId becomes NULL and MatchHojoId stays 7. The WHERE clause skips
            // rows where neither column matches.
            this.ExecuteNonQuery("UPDATE \"JournalData\" SET \"HojoId\" = CASE WHEN \"HojoId\" = ANY(@p0) THEN NULL ELSE \"HojoId\" END, \"MatchHojoId\" = CASE WHEN \"MatchHojoId\" = ANY(@p0) THEN NULL ELSE \"MatchHojoId\" END WHERE \"HojoId\" = ANY(@p0) OR \"MatchHojoId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>UpdateRefHojoJournalPay</summary>
        public void UpdateRefHojoJournalPay(List<int> intList)
        {
            // Clears the debit and credit sub-accounts independently. Each side is cleared only
            // when its own id is in the list.
            this.ExecuteNonQuery("UPDATE \"JournalPay\" SET \"DrHojoId\" = CASE WHEN \"DrHojoId\" = ANY(@p0) THEN NULL ELSE \"DrHojoId\" END, \"CrHojoId\" = CASE WHEN \"CrHojoId\" = ANY(@p0) THEN NULL ELSE \"CrHojoId\" END WHERE \"DrHojoId\" = ANY(@p0) OR \"CrHojoId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>UpdateRefHojoUnionListCondition</summary>
        public void UpdateRefHojoUnionListCondition()
        {
            // Deletes entries that point at a union id that no longer exists. It should follow
            // BatchDeleteHojoUnion so that unions removed there are included.
            this.ExecuteNonQuery("DELETE FROM \"ListConditionEntry\" e WHERE e.\"EntryHojoUnionId\" IS NOT NULL AND NOT EXISTS (SELECT 1 FROM \"HojoUnion\" u WHERE u.\"Id\" = e.\"EntryHojoUnionId\")");
        }

        /// <summary>UpdateRefKmkBusinessAnalysis</summary>
        public void UpdateRefKmkBusinessAnalysis(List<int> intList)
        {
            // Deletes the business-analysis item entries that use any of the given accounts.
            this.ExecuteNonQuery("DELETE FROM \"BusinessAnalysisItemEntry\" WHERE \"KmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>UpdateRefKmkJournalPay</summary>
        public void UpdateRefKmkJournalPay(List<int> intList)
        {
            // 削除する勘定科目（とその補助科目）を支払設定から外す
            this.ExecuteNonQuery("UPDATE \"JournalPay\" SET \"DrKmkId\" = CASE WHEN \"DrKmkId\" = ANY(@p0) THEN NULL ELSE \"DrKmkId\" END, \"DrHojoId\" = CASE WHEN \"DrKmkId\" = ANY(@p0) THEN NULL ELSE \"DrHojoId\" END, \"CrKmkId\" = CASE WHEN \"CrKmkId\" = ANY(@p0) THEN NULL ELSE \"CrKmkId\" END, \"CrHojoId\" = CASE WHEN \"CrKmkId\" = ANY(@p0) THEN NULL ELSE \"CrHojoId\" END WHERE \"DrKmkId\" = ANY(@p0) OR \"CrKmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>UpdateRefKmkRem</summary>
        public void UpdateRefKmkRem(List<int> intList)
        {
            // Deletes a remark entry when either its debit or its credit account is in the list.
            this.ExecuteNonQuery("DELETE FROM \"RemEntry\" WHERE \"EntryDrKmkId\" = ANY(@p0) OR \"EntryCrKmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>UpdateRefKmkTrialBalance</summary>
        public void UpdateRefKmkTrialBalance(List<int> intList)
        {
            // 削除する勘定科目を合算・展開する残高試算表の編集を削除する
            this.ExecuteNonQuery("DELETE FROM \"TrialBalanceEdit\" WHERE \"CombineForKmkId\" = ANY(@p0) OR \"CombineFromKmkId\" = ANY(@p0) OR \"ExpandKmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>
        /// 生きている（削除・取消されていない）伝票の状態
        /// </summary>
        private static readonly int[] LiveStates = { (int)JournalState.Rgt, (int)JournalState.Unrgt };

        /// <summary>
        /// 削除（二重線）・取消済みの伝票の状態
        /// </summary>
        private static readonly int[] DeletedStates = { (int)JournalState.Erase, (int)JournalState.Cancel, (int)JournalState.Deleted };

        /// <summary>
        /// 保守の対象の伝票（h）の条件: 日付の範囲、仕訳の締切（締切日と仕訳種別の日付区分まで）より後、
        /// 電子帳簿保存で残す期間（minHistoryDate 以後に更新された伝票）を除く、states を指定したときはその状態だけ。
        /// </summary>
        private static string JournalTargetWhere(List<object> values, IntDate fromDate, IntDate toDate, IntDate journalLockDate, JournalClass journalLockJournalClass, IntDate minHistoryDate, int[] states)
        {
            // Each filter is added only when its argument is set, and its value is added to values
            // as it goes, so the placeholders follow the order of the filters.
            List<string> where = new List<string>();
            // Both ends of the range are inclusive and are compared as the integer form of the
            // dates.
            if (fromDate != IntDate.Empty)
            {
                where.Add("h.\"Date\" >= " + Param(values, (int)fromDate));
            }
            if (toDate != IntDate.Empty)
            {
                where.Add("h.\"Date\" <= " + Param(values, (int)toDate));
            }
            // Keeps only headers whose date class comes after the lock date's class for the given
            // journal class, so locked periods are never touched.
            if (journalLockDate != IntDate.Empty)
            {
                where.Add("h.\"DateClass\" > " + Param(values, journalLockDate.GetDateClass(journalLockJournalClass)));
            }
            // Uses InputDateTime when a header has never been updated. Only headers last written
            // before minHistoryDate pass.
            if (minHistoryDate != IntDate.Empty)
            {
                where.Add("COALESCE(h.\"UpdateTime\", h.\"InputDateTime\") < " + Param(values, (DateTime)minHistoryDate));
            }
            // When the state list is null, no state filter is added and headers in every state
            // pass.
            if (states != null)
            {
                where.Add("h.\"State\" = ANY(" + Param(values, states) + ")");
            }
            // With no filters, the result is "true", which still forms a valid WHERE clause and
            // can take appended " AND" terms. For example, all dates Empty with null states
            // selects every header.
            return where.Count == 0 ? "true" : string.Join(" AND ", where);
        }

        /// <summary>
        /// 一括承認の対象: 保守の対象の生きている伝票のうち、そのランクでまだ承認していないもの。
        /// </summary>
        private static string ApproveTargetWhere(List<object> values, BEJournalApprove journalApprove, BEMaintenanceJournalCondition condition, IntDate journalLockDate, JournalClass journalLockJournalClass)
        {
            // The rank's number selects the approver column. For example, rank 2 checks
            // ApprovalAreaUserId2, so only headers not yet approved at that rank are counted or
            // updated.
            return JournalTargetWhere(values, condition.DateFrom, condition.DateTo, journalLockDate, journalLockJournalClass, IntDate.Empty, LiveStates) +
                " AND h.\"ApprovalAreaUserId" + (int)journalApprove.ApprovalRank + "\" IS NULL";
        }

        /// <summary>
        /// 条件に合う伝票を、明細・摘要・外貨情報・配賦とともに削除する（修正後の伝票からの参照は外す）。
        /// </summary>
        private void DeleteJournals(IntDate fromDate, IntDate toDate, IntDate journalLockDate, JournalClass journalLockJournalClass, IntDate minHistoryDate, int[] states)
        {
            // The ids are read first, so the child tables and the header are all deleted for the
            // same set of headers, even though the child tables cannot be filtered by the header
            // conditions.
            List<object> values = new List<object>();
            List<int> ids = new List<int>();
            using (DbCommand command = this.CreateCommand("SELECT h.\"Id\" FROM \"JournalHeader\" h WHERE " + JournalTargetWhere(values, fromDate, toDate, journalLockDate, journalLockJournalClass, minHistoryDate, states), values.ToArray()))
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    ids.Add(reader.GetInt32(0));
                }
            }
            // Deletes the child rows by JournalHeaderId before the header itself, so no child row
            // is left pointing at a removed header.
            foreach (string table in new[] { "JournalDataFCInfo", "JournalData", "JournalRem", "JournalAllocation", "HsJournalHeaderLinkInfo" })
            {
                this.ExecuteNonQuery("DELETE FROM \"" + table + "\" WHERE \"JournalHeaderId\" = ANY(@p0)", ids.ToArray());
            }
            // Clears OldId on any header that points at a removed header, so the revision links do
            // not refer to missing ids.
            this.ExecuteNonQuery("UPDATE \"JournalHeader\" SET \"OldId\" = NULL WHERE \"OldId\" = ANY(@p0)", ids.ToArray());
            // The header is deleted last. With an empty id list, every statement here changes
            // nothing.
            this.ExecuteNonQuery("DELETE FROM \"JournalHeader\" WHERE \"Id\" = ANY(@p0)", ids.ToArray());
        }

        /// <summary>WriteSyncLog_BatchEraseBu</summary>
        public void WriteSyncLog_BatchEraseBu()
        {
            // このデータアクセスはキャッシュを持たず、同期ログに書き残すものはない。
        }

        /// <summary>WriteSyncLog_BatchEraseHojo</summary>
        public void WriteSyncLog_BatchEraseHojo()
        {
            // このデータアクセスはキャッシュを持たず、同期ログに書き残すものはない。
        }

        /// <summary>WriteSyncLog_BatchEraseKmk</summary>
        public void WriteSyncLog_BatchEraseKmk()
        {
            // このデータアクセスはキャッシュを持たず、同期ログに書き残すものはない。
        }
    }
}
