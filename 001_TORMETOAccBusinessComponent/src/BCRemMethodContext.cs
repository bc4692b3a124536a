/*
 * Holds per-call state for business operations on BERem records. It loads one record by id into
 * Source, caches the BEKmk list and the stored rows whose Ids appear in Targets, and takes a batch
 * exclusive lock on those Ids. Each cached list is fetched once and reused while it is non-null,
 * so Targets must be set before RetrieveDistinctSourceList or BeginBatchLock runs. Failures come
 * back as false, with detail kept on the shared BusinessResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    class BCRemMethodContext : BCMasterLockMasterMethodContextBase, ICollectionMethodContext<BERem>
    {
        public const string InitialFileName = "Rem.InitialData.sql";

        public BCRemMethodContext() : base() { }

        public BCRemMethodContext(BusinessResult result) : base(result) { }

        public override string MasterName { get { return "摘要文"; } }

        public override string LockName { get { return "Rem"; } }

        /// <summary>
        /// Keeps only the first returned row as Source; when no row matches, Source is left
        /// unchanged and false is returned.
        /// </summary>
        public override bool Retrieve(int id, bool forUpdate)
        {
            DARem daRem = DAFactory.Instance.CreateDARem();
            BERemCondition con = new BERemCondition();
            con.Id = id;
            List<BERem> list = daRem.SelectWrapper(con, forUpdate);
            if (0 < list.Count)
            {
                Source = list[0];
                return true;
            }
            return false;
        }

        public List<BEKmk> KmkList { get; set; }

        public bool RetrieveKmkList()
        {
            if (KmkList != null)
            {
                return true;
            }
            var findRes = BCFactory.Instance.CreateBCKmk().Find(null);
            // On error the nested result is attached to BusinessResult, so callers can still read
            // the underlying failure after false is returned.
            if (findRes.Status == BusinessStatus.Error)
            {
                SetConstraintError(findRes.ErrorCode.Substring(8), findRes.ErrorMessage);
                BusinessResult.InnerResult = findRes;
                return false;
            }
            KmkList = findRes.Target;

            return true;
        }

        public List<BERem> SourceList { get; set; }

        public void RetrieveDistinctSourceList()
        {
            if (SourceList != null)
            {
                return;
            }

            // Duplicate Ids collapse before querying, so Targets with Ids 3, 3 and 5 select rows
            // using In over 3 and 5.
            var trIdList = Targets.Select(beRem => beRem.Id).Distinct();
            var condition = new BERemCondition();
            condition.IdCollection.AddRange(trIdList);
            condition.IdOperator = WhereQueryOperator.In;
            var daRem = DAFactory.Instance.CreateDARem();
            SourceList = daRem.SelectWrapper(condition);
        }

        public List<BEExclusiveRecord> ExclusiveRecordList { get; private set; }

        public string ExclusiveRecordLockUser { get; private set; }

        public bool BeginBatchLock()
        {
            if (Targets == null)
            {
                return true;
            }

            // A non-empty lock list means an earlier call already holds the locks, so success is
            // returned without locking again.
            if (ExclusiveRecordList != null && ExclusiveRecordList.Count > 0)
            {
                return true;
            }

            var keys = Targets.ConvertAll(beRem => new MultipleKey(beRem.Id)).Distinct();
            var ebizBC = BCCommonFactory.Instance.CreateBCExclusiveRecord();
            var lockResult = ebizBC.BatchLock(new BEExclusiveRecord() { Name = this.LockName }, keys.ToList());
            // Success needs both a Completed status and IsLocked; otherwise the user holding the
            // first conflicting record is kept for the caller.
            if (lockResult.Status == BusinessStatus.Completed && lockResult.IsLocked)
            {
                ExclusiveRecordList = lockResult.LockedRecords;
                return true;
            }
            else
            {
                ExclusiveRecordLockUser = lockResult.ExclusiveRecords[0].UserId;
                return false;
            }
        }

        public List<BERem> Targets { get; set; }

        protected override MasterLockItemType GetMasterLockSelectType { get { return MasterLockItemType.MainItem; } }

        /// <summary>
        /// Neither lock check adds a rule for this master.
        /// </summary>
        protected override void CheckMasterLockCore(IKmkMasterLock entity) { }

        protected override void CheckMasterLockCore(IBuMasterLock entity) { }
    }
}
