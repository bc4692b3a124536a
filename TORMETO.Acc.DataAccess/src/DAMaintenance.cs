using System;
using System.Collections.Generic;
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
        public void ApproveJournal(BEJournalApprove journalApprove, bool forUpdate, BEMaintenanceJournalCondition maintenanceJournalCondition, bool approvalUserMode, IntDate journalLockDate, JournalClass journalLockJournalClass) => throw NotFilled(nameof(ApproveJournal));

        /// <summary>BatchDeleteBeginningBalance</summary>
        public void BatchDeleteBeginningBalance(int buId) => throw NotFilled(nameof(BatchDeleteBeginningBalance));

        /// <summary>BatchDeleteBeginningBalanceFCInfo</summary>
        public void BatchDeleteBeginningBalanceFCInfo(int buId) => throw NotFilled(nameof(BatchDeleteBeginningBalanceFCInfo));

        /// <summary>BatchDeleteBu</summary>
        public void BatchDeleteBu(int buId)
        {
            this.ExecuteNonQuery("DELETE FROM \"Bu\" WHERE \"Id\" = @p0", buId);
        }

        /// <summary>BatchDeleteBudget</summary>
        public void BatchDeleteBudget(int buId)
        {
            this.ExecuteNonQuery("DELETE FROM \"Budget\" WHERE \"BuId\" = @p0", buId);
        }

        /// <summary>BatchDeleteHojo</summary>
        public void BatchDeleteHojo(List<int> intList)
        {
            this.ExecuteNonQuery("DELETE FROM \"Hojo\" WHERE \"Id\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>BatchDeleteHojoUnion</summary>
        public void BatchDeleteHojoUnion()
        {
            this.ExecuteNonQuery("DELETE FROM \"HojoUnion\" u WHERE NOT EXISTS (SELECT 1 FROM \"Hojo\" h WHERE h.\"HojoUnionId\" = u.\"Id\")");
        }

        /// <summary>BatchDeleteJournalNumber</summary>
        public void BatchDeleteJournalNumber(int buId)
        {
            this.ExecuteNonQuery("DELETE FROM \"JournalNumber\" WHERE \"BuId\" = @p0", buId);
        }

        /// <summary>BatchDeleteKmk</summary>
        public void BatchDeleteKmk(List<int> intList)
        {
            this.ExecuteNonQuery("DELETE FROM \"Kmk\" WHERE \"Id\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>BatchDeleteMasterLock</summary>
        public void BatchDeleteMasterLock(int buId) => throw NotFilled(nameof(BatchDeleteMasterLock));

        /// <summary>BatchDeleteMasterLock</summary>
        public void BatchDeleteMasterLock(List<int> intList)
        {
            this.ExecuteNonQuery("DELETE FROM \"MasterLock\" WHERE \"AreaUserId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>BatchDeletePastZan</summary>
        public void BatchDeletePastZan(int buId)
        {
            this.ExecuteNonQuery("DELETE FROM \"PastZan\" WHERE \"BuId\" = @p0", buId);
        }

        /// <summary>BatchEraseLabel</summary>
        public void BatchEraseLabel(BEMaintenanceJournalCondition maintenanceJournalCondition) => throw NotFilled(nameof(BatchEraseLabel));

        /// <summary>BatchEraseLogicalDeletedData</summary>
        public void BatchEraseLogicalDeletedData(IntDate fromDate, IntDate toDate, IntDate journalLockDate, JournalClass journalLockJournalClass, IntDate minHistoryDate) => throw NotFilled(nameof(BatchEraseLogicalDeletedData));

        /// <summary>BatchEraseStamp</summary>
        public void BatchEraseStamp(BEMaintenanceJournalCondition maintenanceJournalCondition) => throw NotFilled(nameof(BatchEraseStamp));

        /// <summary>BatchUpdateConnectionKmk</summary>
        public void BatchUpdateConnectionKmk(List<int> intList)
        {
            this.ExecuteNonQuery("UPDATE \"Kmk\" SET \"ConnectionKmkId\" = NULL WHERE \"ConnectionKmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>ClearMasterOrgId</summary>
        public void ClearMasterOrgId()
        {
            this.ExecuteNonQuery("UPDATE \"Kmk\" SET \"OrgId\" = NULL; UPDATE \"Hojo\" SET \"OrgId\" = NULL; UPDATE \"Bu\" SET \"OrgId\" = NULL");
        }

        /// <summary>DeleteNotRefKmkRemEntry</summary>
        public void DeleteNotRefKmkRemEntry()
        {
            this.ExecuteNonQuery("DELETE FROM \"RemEntry\" e WHERE (e.\"EntryDrKmkId\" IS NOT NULL AND NOT EXISTS (SELECT 1 FROM \"Kmk\" k WHERE k.\"Id\" = e.\"EntryDrKmkId\")) OR (e.\"EntryCrKmkId\" IS NOT NULL AND NOT EXISTS (SELECT 1 FROM \"Kmk\" k WHERE k.\"Id\" = e.\"EntryCrKmkId\"))");
        }

        /// <summary>DeleteRefHojoBankTransfer</summary>
        public void DeleteRefHojoBankTransfer() => throw NotFilled(nameof(DeleteRefHojoBankTransfer));

        /// <summary>DeleteRefHojoBudget</summary>
        public void DeleteRefHojoBudget(List<int> intList)
        {
            this.ExecuteNonQuery("DELETE FROM \"Budget\" WHERE \"HojoId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>DeleteRefHojoPastZan</summary>
        public void DeleteRefHojoPastZan(List<int> intList)
        {
            this.ExecuteNonQuery("DELETE FROM \"PastZan\" WHERE \"HojoId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>DeleteRefKmkBudget</summary>
        public void DeleteRefKmkBudget(List<int> intList)
        {
            this.ExecuteNonQuery("DELETE FROM \"Budget\" WHERE \"KmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>DeleteRefKmkFinancialStatementsRetroaction</summary>
        public void DeleteRefKmkFinancialStatementsRetroaction(List<int> intList)
        {
            this.ExecuteNonQuery("DELETE FROM \"FinancialStatementsRetroaction\" WHERE \"KmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>DeleteRefKmkPastZan</summary>
        public void DeleteRefKmkPastZan(List<int> intList)
        {
            this.ExecuteNonQuery("DELETE FROM \"PastZan\" WHERE \"KmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>GetApproveTargetCount</summary>
        public int GetApproveTargetCount(BEJournalApprove journalApprove, BEMaintenanceJournalCondition maintenanceJournalCondition, bool approvalUserMode, IntDate journalLockDate, JournalClass journalLockJournalClass) => throw NotFilled(nameof(GetApproveTargetCount));

        /// <summary>GetDateZanFCInfoUsedKmkList</summary>
        public List<int> GetDateZanFCInfoUsedKmkList()
        {
            List<int> ids = new List<int>();
            using (DbCommand command = this.CreateCommand("SELECT DISTINCT \"KmkId\" FROM \"DateZanFCInfo\" WHERE \"KmkId\" IS NOT NULL ORDER BY 1"))
            using (DbDataReader reader = command.ExecuteReader())
            {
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
            List<int> ids = new List<int>();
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
        public void LogicalDeleteJournal(BEMaintenanceJournalCondition maintenanceJournalCondition, IntDate journalLockDate, JournalClass journalLockJournalClass, int areaUserId, int buId) => throw NotFilled(nameof(LogicalDeleteJournal));

        /// <summary>PhysicalDeleteJournal</summary>
        public void PhysicalDeleteJournal(BEMaintenanceJournalCondition maintenanceJournalCondition, IntDate journalLockDate, JournalClass journalLockJournalClass, IntDate minHistoryDate) => throw NotFilled(nameof(PhysicalDeleteJournal));

        /// <summary>SelectDateZanFCInfoUsedHojoList</summary>
        public List<int> SelectDateZanFCInfoUsedHojoList()
        {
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
            List<int> ids = new List<int>();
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
        public int SelectLogicalDeleteTargetCount(BEMaintenanceJournalCondition maintenanceJournalCondition, IntDate journalLockDate, JournalClass journalLockJournalClass) => throw NotFilled(nameof(SelectLogicalDeleteTargetCount));

        /// <summary>SelectPhysicalDeleteTargetCount</summary>
        public int SelectPhysicalDeleteTargetCount(BEMaintenanceJournalCondition maintenanceJournalCondition, IntDate journalLockDate, JournalClass journalLockJournalClass, IntDate minHistoryDate) => throw NotFilled(nameof(SelectPhysicalDeleteTargetCount));

        /// <summary>UpdateAreaUserBu</summary>
        public void UpdateAreaUserBu(int buId)
        {
            this.ExecuteNonQuery("UPDATE \"AccAreaUser\" SET \"BuId\" = NULL WHERE \"BuId\" = @p0", buId);
        }

        /// <summary>UpdateCashFlowJournal</summary>
        public void UpdateCashFlowJournal(List<BEJournal> journalList) => throw NotFilled(nameof(UpdateCashFlowJournal));

        /// <summary>UpdateFinancingJournal</summary>
        public void UpdateFinancingJournal(List<BEJournal> journalList) => throw NotFilled(nameof(UpdateFinancingJournal));

        /// <summary>UpdateJournalNumber</summary>
        public void UpdateJournalNumber(BEJournalNumber journalNumber, JournalNumberMode journalNumberMode) => throw NotFilled(nameof(UpdateJournalNumber));

        /// <summary>UpdateRefBuListCondition</summary>
        public void UpdateRefBuListCondition(int buId)
        {
            this.ExecuteNonQuery("DELETE FROM \"ListConditionEntry\" WHERE \"EntryBuId\" = @p0", buId);
        }

        /// <summary>UpdateRefHojoDateZan</summary>
        public void UpdateRefHojoDateZan(List<int> intList) => throw NotFilled(nameof(UpdateRefHojoDateZan));

        /// <summary>UpdateRefHojoDateZanFCInfo</summary>
        public void UpdateRefHojoDateZanFCInfo(List<int> intList) => throw NotFilled(nameof(UpdateRefHojoDateZanFCInfo));

        /// <summary>UpdateRefHojoJournal</summary>
        public void UpdateRefHojoJournal(List<int> intList) => throw NotFilled(nameof(UpdateRefHojoJournal));

        /// <summary>UpdateRefHojoJournalPay</summary>
        public void UpdateRefHojoJournalPay(List<int> intList) => throw NotFilled(nameof(UpdateRefHojoJournalPay));

        /// <summary>UpdateRefHojoUnionListCondition</summary>
        public void UpdateRefHojoUnionListCondition()
        {
            this.ExecuteNonQuery("DELETE FROM \"ListConditionEntry\" e WHERE e.\"EntryHojoUnionId\" IS NOT NULL AND NOT EXISTS (SELECT 1 FROM \"HojoUnion\" u WHERE u.\"Id\" = e.\"EntryHojoUnionId\")");
        }

        /// <summary>UpdateRefKmkBusinessAnalysis</summary>
        public void UpdateRefKmkBusinessAnalysis(List<int> intList)
        {
            this.ExecuteNonQuery("DELETE FROM \"BusinessAnalysisItemEntry\" WHERE \"KmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>UpdateRefKmkJournalPay</summary>
        public void UpdateRefKmkJournalPay(List<int> intList) => throw NotFilled(nameof(UpdateRefKmkJournalPay));

        /// <summary>UpdateRefKmkRem</summary>
        public void UpdateRefKmkRem(List<int> intList)
        {
            this.ExecuteNonQuery("DELETE FROM \"RemEntry\" WHERE \"EntryDrKmkId\" = ANY(@p0) OR \"EntryCrKmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>UpdateRefKmkTrialBalance</summary>
        public void UpdateRefKmkTrialBalance(List<int> intList) => throw NotFilled(nameof(UpdateRefKmkTrialBalance));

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
