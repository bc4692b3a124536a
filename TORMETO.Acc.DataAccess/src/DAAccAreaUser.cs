/*
 * Reads and writes AccAreaUser rows and their MasterLock rows through the ExecuteNonQuery,
 * ExecuteScalar and Query helpers inherited from DAAccBase, so each statement runs on the current
 * BPContext's connection and transaction. Reference IDs (BuId, LockKmkId, LockBuId) go through
 * NULLIF(@p, 0), so an entity value of 0 is stored as NULL. SelectWrapper first reads users with
 * Select and then attaches each user's lock rows. InsertWrapper and UpdateWrapper write the user
 * row first and then its locks, keyed by the user's Id.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// 会計系領域ユーザーのデータアクセスです。
    /// </summary>
    public class DAAccAreaUser : DAAccAreaUserJournalRestriction
    {
        #region SQL

        /// <summary>
        /// 会計系領域ユーザーの登録
        /// </summary>
        private const string InsertSql =
            "INSERT INTO \"AccAreaUser\" (\"Id\", \"BuId\", \"AlterRight\", \"JournalLockRight\", \"ApprovalRight\", \"ReserveAnnounce\", " +
            "\"JournalRestrictionStartDate\", \"JournalRestrictionEndDate\", \"UpdateTime\") " +
            "VALUES (@p0, NULLIF(@p1, 0), @p2, @p3, @p4, @p5, @p6, @p7, @p8)";

        /// <summary>
        /// マスターロックの登録
        /// </summary>
        private const string InsertMasterLockSql =
            "INSERT INTO \"MasterLock\" (\"AreaUserId\", \"LockKmkId\", \"LockBuId\", \"LockType\") VALUES (@p0, NULLIF(@p1, 0), NULLIF(@p2, 0), @p3)";

        #endregion

        /// <summary>BatchUpdateBuId</summary>
        public void BatchUpdateBuId(int buId, int newBuId)
        {
            // Parameters are positional: @p0 is buId and @p1 is newBuId, so a newBuId of 0 clears
            // BuId to NULL. The WHERE uses plain =, so a buId of 0 never matches rows whose BuId
            // is stored as NULL.
            this.ExecuteNonQuery("UPDATE \"AccAreaUser\" SET \"BuId\" = NULLIF(@p1, 0) WHERE \"BuId\" = @p0", buId, newBuId);
        }

        /// <summary>DeleteMasterLock</summary>
        public void DeleteMasterLock(int lockKmkId, int lockBuId)
        {
            // IS NOT DISTINCT FROM lets 0 match a NULL column. For example, (0, 5) deletes the
            // locks with no LockKmkId and LockBuId 5 for every area user, not just one.
            this.ExecuteNonQuery("DELETE FROM \"MasterLock\" WHERE \"LockKmkId\" IS NOT DISTINCT FROM NULLIF(@p0, 0) AND \"LockBuId\" IS NOT DISTINCT FROM NULLIF(@p1, 0)", lockKmkId, lockBuId);
        }

        /// <summary>
        /// 会計系領域ユーザーとそのマスターロックを登録する。
        /// </summary>
        /// <param name="accAreaUser">登録する会計系領域ユーザー</param>
        /// <param name="updateTime">共通の領域ユーザーの更新日時</param>
        /// <returns>登録した会計系領域ユーザー</returns>
        public BEAccAreaUser InsertWrapper(BEAccAreaUser accAreaUser, DateTime updateTime)
        {
            // The Id is written exactly as given, with no NewId call, so the caller must set it.
            // UpdateTime is taken from the argument and is not copied back to the entity.
            this.ExecuteNonQuery(InsertSql, accAreaUser.Id, accAreaUser.BuId, accAreaUser.AlterRight, accAreaUser.JournalLockRight,
                accAreaUser.ApprovalRight, accAreaUser.ReserveAnnounce, accAreaUser.JournalRestrictionStartDate,
                accAreaUser.JournalRestrictionEndDate, updateTime);
            // When MasterLocks is null or empty, only the user row is written.
            if (accAreaUser.MasterLocks != null)
            {
                foreach (BEMasterLock masterLock in accAreaUser.MasterLocks)
                {
                    // Each lock is stored under the user's Id. A constraint violation here reaches
                    // the caller as the exception built by TranslateException.
                    this.ExecuteNonQuery(InsertMasterLockSql, accAreaUser.Id, masterLock.LockKmkId, masterLock.LockBuId, masterLock.LockType);
                }
            }
            return accAreaUser;
        }

        /// <summary>Select</summary>
        public List<BEAccAreaUser> Select(BEAccAreaUserCondition accAreaUserCondition)
        {
            // With a null condition, no filter is added and every row is returned.
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (accAreaUserCondition != null)
            {
                // With operator None and an Id of 0, AddIdFilter adds nothing. An Id of 7 adds
                // "Id" = @p0 with values {7}.
                AddIdFilter(where, values, "Id", WhereQueryOperator.None, accAreaUserCondition.Id, null);
            }
            return this.Query<BEAccAreaUser>("SELECT * FROM \"AccAreaUser\"" + Where(where) + " ORDER BY \"Id\"", values.ToArray());
        }

        /// <summary>SelectMasterLock</summary>
        public List<BEMasterLock> SelectMasterLock(MasterLockItemType masterLockItemType, int areaUserId, bool forUpdate)
        {
            // Kmk keeps only item locks and Bu keeps only BU locks. Any other type, including All,
            // adds no extra filter.
            string where = masterLockItemType == MasterLockItemType.Kmk ? " AND \"LockKmkId\" IS NOT NULL" : masterLockItemType == MasterLockItemType.Bu ? " AND \"LockBuId\" IS NOT NULL" : string.Empty;
            // FOR UPDATE locks the returned lock rows until the current transaction ends.
            return this.Query<BEMasterLock>("SELECT * FROM \"MasterLock\" WHERE \"AreaUserId\" = @p0" + where + " ORDER BY \"LockKmkId\", \"LockBuId\"" + (forUpdate ? " FOR UPDATE" : string.Empty), areaUserId);
        }

        /// <summary>SelectWrapper</summary>
        public List<BEAccAreaUser> SelectWrapper(BEAccAreaUserCondition accAreaUserCondition, bool forUpdate = false)
        {
            List<BEAccAreaUser> list = this.Select(accAreaUserCondition);
            foreach (BEAccAreaUser accAreaUser in list)
            {
                // This runs one query per user, and forUpdate locks only the MasterLock rows, not
                // the AccAreaUser rows.
                accAreaUser.MasterLocks = this.SelectMasterLock(MasterLockItemType.All, accAreaUser.Id, forUpdate);
            }
            return list;
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            // count(*) is bigint in PostgreSQL, so the scalar is converted to int.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"AccAreaUser\""));
        }

        /// <summary>Update</summary>
        public void Update(BEAccAreaUser accAreaUser, out int affectedCount)
        {
            // The time passed is DateTime.Now, untruncated, and it becomes the row's UpdateTime.
            this.UpdateWrapper(accAreaUser, DateTime.Now, out affectedCount);
        }

        /// <summary>UpdateWrapper</summary>
        public BEAccAreaUser UpdateWrapper(BEAccAreaUser accAreaUser, DateTime updateTime, out int affectedCount)
        {
            // No UpdateTime check appears in the WHERE, so the last writer wins. affectedCount is
            // 0 when no row has this Id.
            affectedCount = this.ExecuteNonQuery("UPDATE \"AccAreaUser\" SET \"BuId\" = NULLIF(@p1, 0), \"AlterRight\" = @p2, \"JournalLockRight\" = @p3, \"ApprovalRight\" = @p4, " +
                "\"ReserveAnnounce\" = @p5, \"JournalRestrictionStartDate\" = @p6, \"JournalRestrictionEndDate\" = @p7, \"UpdateTime\" = @p8 WHERE \"Id\" = @p0",
                accAreaUser.Id, accAreaUser.BuId, accAreaUser.AlterRight, accAreaUser.JournalLockRight, accAreaUser.ApprovalRight, accAreaUser.ReserveAnnounce,
                accAreaUser.JournalRestrictionStartDate, accAreaUser.JournalRestrictionEndDate, updateTime);
            // A null MasterLocks leaves the stored locks untouched, while an empty list removes
            // all of them.
            if (accAreaUser.MasterLocks != null)
            {
                // Deleting before inserting makes the stored lock set exactly equal MasterLocks,
                // with no leftovers from the old set.
                this.ExecuteNonQuery("DELETE FROM \"MasterLock\" WHERE \"AreaUserId\" = @p0", accAreaUser.Id);
                foreach (BEMasterLock masterLock in accAreaUser.MasterLocks)
                {
                    this.ExecuteNonQuery(InsertMasterLockSql, accAreaUser.Id, masterLock.LockKmkId, masterLock.LockBuId, masterLock.LockType);
                }
            }
            return accAreaUser;
        }
    }
}
