/*
 * Batch insert and update of area users go through DAAccAreaUser's InsertWrapper and
 * UpdateWrapper, which also write each user's master locks. Delete methods remove lock rows alone,
 * or locks together with the user row.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// 会計系領域ユーザー（仕訳入力制限を含む）のデータアクセスです。
    /// </summary>
    public class DAAccAreaUserJournalRestriction : DAAccBase
    {
        /// <summary>BatchInsert</summary>
        public List<BEAccAreaUser> BatchInsert(List<BEAccAreaUser> accAreaUserList)
        {
            // Reuses this instance when it already is a DAAccAreaUser (for example
            // DAAccAreaUserOriginal); otherwise a new one is created. Each user gets its own
            // DateTime.Now.
            DAAccAreaUser da = this as DAAccAreaUser ?? new DAAccAreaUser();
            accAreaUserList.ForEach(accAreaUser => da.InsertWrapper(accAreaUser, DateTime.Now));
            return accAreaUserList;
        }

        /// <summary>BatchUpdate</summary>
        public List<BEAccAreaUser> BatchUpdate(List<BEAccAreaUser> accAreaUserList)
        {
            DAAccAreaUser da = this as DAAccAreaUser ?? new DAAccAreaUser();
            int affectedCount;
            // Each per-row affected count is overwritten and then discarded, so an Id with no row
            // is passed over without notice.
            accAreaUserList.ForEach(accAreaUser => da.UpdateWrapper(accAreaUser, DateTime.Now, out affectedCount));
            return accAreaUserList;
        }

        /// <summary>Delete</summary>
        public void Delete(int areaUserId)
        {
            // Locks are deleted first so no lock row is left pointing at a removed user.
            this.ExecuteNonQuery("DELETE FROM \"MasterLock\" WHERE \"AreaUserId\" = @p0", areaUserId);
            this.ExecuteNonQuery("DELETE FROM \"AccAreaUser\" WHERE \"Id\" = @p0", areaUserId);
        }

        /// <summary>DeleteMasterLock</summary>
        public void DeleteMasterLock(int areaUserId, int lockKmkId, int lockBuId)
        {
            // 0 matches a NULL column, as in the single-user form of the lock delete.
            this.ExecuteNonQuery("DELETE FROM \"MasterLock\" WHERE \"AreaUserId\" = @p0 AND \"LockKmkId\" IS NOT DISTINCT FROM NULLIF(@p1, 0) AND \"LockBuId\" IS NOT DISTINCT FROM NULLIF(@p2, 0)", areaUserId, lockKmkId, lockBuId);
        }
    }
}
