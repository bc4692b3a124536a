/*
 * Holds the state for the receive-matching settings master: the full record list, the rows to
 * create and modify, and lookup tables for the account and sub-account ids those rows reference.
 * Retrieve loads every record into Targets. RetrieveKmk and RetrieveHojo collect the non-zero
 * debit and credit ids from CreateHrmList and ModifyHrmList and load them into KmkDict and
 * HojoDict. Both lists must be set before either method is called; otherwise the method reports
 * success and builds nothing. The master lock check raises an entity's KmkLockType to the highest
 * lock type among the locks that match either side's account.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// ほのぼのNEXT受入設定
    /// </summary>
    internal class BCHnReceiveMatchingMethodContext : BCMasterLockMasterMethodContextBase, ICollectionMethodContext<BEHnReceiveMatching>
    {
        public BCHnReceiveMatchingMethodContext() : base() { }
        public BCHnReceiveMatchingMethodContext(BusinessResult result) : base(result) { }

        /// <summary>
        /// Both lists must be non-null for RetrieveKmk and RetrieveHojo to do any work; a null in
        /// either one skips the lookup entirely.
        /// </summary>
        public List<BEHnReceiveMatching> CreateHrmList { get; set; }
        public List<BEHnReceiveMatching> ModifyHrmList { get; set; }

        /// <summary>
        /// Set only by Retrieve, and only when at least one row is found.
        /// </summary>
        public List<BEHnReceiveMatching> Targets { get; set; }

        //以下の列挙値はマスターロックの選択条件に利用されています。項目を追加する場合には、規定のソースを修正して下さい。
        //0:勘定科目と補助科目のマスターロック
        protected override MasterLockItemType GetMasterLockSelectType
        {
            get { return MasterLockItemType.Kmk; }
        }

        /// <summary>
        /// マスターロックチェック処理（勘定科目マスターロックチェック）
        /// </summary>
        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
            if (!RetrieveMasterLocks()) { return; }
            // The cast throws if the entity passed in is not a BEHnReceiveMatching.
            BEHnReceiveMatching hrm = (BEHnReceiveMatching)entity;
            MasterLocks.ForEach(masterLock =>
            {
                // An id of 0 means that side has no account, so it is excluded and cannot match a
                // lock.
                if((hrm.DrKmkId != 0 && hrm.DrKmkId == masterLock.LockKmkId)
                    || (hrm.CrKmkId != 0 && hrm.CrKmkId == masterLock.LockKmkId))
                {
                    // Only raises the lock type, never lowers it, so after the loop the entity
                    // carries the greatest LockType among all matching locks.
                    if (hrm.KmkLockType.CompareTo(masterLock.LockType) < 0) { hrm.KmkLockType = masterLock.LockType; }
                }
            });
        }

        /// <summary>
        /// マスターロックチェック処理（補助科目マスターロックチェック）
        /// </summary>
        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
        }

        public override string MasterName
        { get { return "ほのぼのNEXT受入設定"; } }

        public override string LockName
        { get { return "HnReceiveMatching"; } }

        /// <summary>
        /// Returns false when nothing is found and then leaves Targets at its previous value.
        /// </summary>
        public bool Retrieve(bool forUpdate)
        {
            var hrmList = DAFactory.Instance.CreateDAHnReceiveMatching().Select(forUpdate);

            if (0 < hrmList.Count)
            {
                this.Targets = hrmList;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stays null until RetrieveKmk reaches its query step; it is rebuilt on every call that
        /// gets that far.
        /// </summary>
        public Dictionary<int, BEKmk> KmkDict { get; private set; }
        /// <summary>
        /// Maps each sub-account id to the id of the account it belongs to.
        /// </summary>
        public Dictionary<int, int> HojoDict { get; private set; }

        public bool RetrieveKmk()
        {
            // Reports success without loading anything, so callers must not assume KmkDict was
            // filled.
            if (this.CreateHrmList == null || this.ModifyHrmList == null)
            {
                return true;
            }

            HashSet<int> kmkIdList = new HashSet<int>();
            this.CreateHrmList.ForEach(data =>
            {
                kmkIdList.Add(data.DrKmkId);
                kmkIdList.Add(data.CrKmkId);
            });
            this.ModifyHrmList.ForEach(data =>
            {
                kmkIdList.Add(data.DrKmkId);
                kmkIdList.Add(data.CrKmkId);
            });
            // Zero marks an empty side and must not be sent to the query.
            kmkIdList.Remove(0);
            // With no real ids, this returns true and KmkDict is left as it was.
            if (kmkIdList.Count == 0)
            {
                return true;
            }

            // The ids are split into chunks of at most 900 per IN query. For example, 2000 ids
            // give chunks of 900, 900 and 200 (starting at 0, 900 and 1800).
            int rest = kmkIdList.Count;
            var idList = new List<int>(kmkIdList);
            var fromToList = new List<List<int>>();

            for (int i = 0; (i * 900) < rest; i++)
            {
                int from = i * 900;
                int count = 900;
                // Only the last chunk can be short: from 1800 plus 900 exceeds 2000, so count
                // becomes 200.
                if (from + count > rest)
                {
                    count = rest - from;
                }
                fromToList.Add(idList.GetRange(from, count));
            }

            this.KmkDict = new Dictionary<int, BEKmk>();
            var condition = new BEKmkCondition();
            // A single condition object is reused for every chunk, so its id list is cleared
            // before each query.
            condition.IdOperator = WhereQueryOperator.In;

            foreach (var range in fromToList)
            {
                condition.IdCollection.Clear();
                condition.IdCollection.AddRange(range);
                var result = BCFactory.Instance.CreateBCKmk().Find(condition);
                // On a failed chunk, the error is recorded on the context and false is returned;
                // KmkDict keeps whatever earlier chunks added.
                if (result.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                    return false;
                }
                result.Target.ForEach(kmk =>
                {
                    this.KmkDict.Add(kmk.Id, kmk);
                });
            }
            return true;
        }

        /// <summary>
        /// Uses the same pre-checks and zero filtering as RetrieveKmk, but sends every id in one
        /// query without chunking.
        /// </summary>
        public bool RetrieveHojo()
        {
            if (this.CreateHrmList == null || this.ModifyHrmList == null)
            {
                return true;
            }

            HashSet<int> hojoIdList = new HashSet<int>();
            this.CreateHrmList.ForEach(hrm =>
            {
                hojoIdList.Add(hrm.DrHojoId);
                hojoIdList.Add(hrm.CrHojoId);
            });
            this.ModifyHrmList.ForEach(hrm =>
            {
                hojoIdList.Add(hrm.DrHojoId);
                hojoIdList.Add(hrm.CrHojoId);
            });
            hojoIdList.Remove(0);
            if (hojoIdList.Count == 0)
            {
                return true;
            }

            var condition = new BEHojoCondition();
            condition.IdCollection.AddRange(hojoIdList);
            condition.IdOperator = WhereQueryOperator.In;

            var result = BCFactory.Instance.CreateBCHojo().FindSimple(condition);
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            // ToDictionary throws if the result holds two rows with the same Id.
            this.HojoDict = result.Target.ToDictionary(hojo => hojo.Id, hojo => hojo.KmkId);
            return true;
        }

    }
}
