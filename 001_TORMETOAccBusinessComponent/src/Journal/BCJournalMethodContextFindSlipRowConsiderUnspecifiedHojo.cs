/*
 * Backs slip-row searches in the journal component that take unspecified hojo into account: it
 * validates the search condition, loads the masters that the result rows depend on, and checks the
 * journal rows behind the result against find locks. The lock check reads XComp, KmkDictionary,
 * MasterLocks and CommonBu, which the steps of RetrieveMasters load, so that retrieval has to
 * succeed first. Problems are reported through SetConstraintError on this context, not through
 * return values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessEntity;
using TORMETO.BusinessEntity.Spec;
using TORMETO.Services.DataAccessExtension;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 伝票行の取得を行うためのメソッド利用時のコンテキストです。
    /// </summary>
    internal class BCJournalMethodContextFindSlipRowConsiderUnspecifiedHojo
        : BCJournalMethodContextBase<BESlipRow>
    {
        #region Constructors

        public BCJournalMethodContextFindSlipRowConsiderUnspecifiedHojo()
        {
        }

        public BCJournalMethodContextFindSlipRowConsiderUnspecifiedHojo(BusinessResult result)
            : base(result)
        {
        }

        public BCJournalMethodContextFindSlipRowConsiderUnspecifiedHojo(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        #endregion

        #region Check Constraint

        /// <summary>
        /// Runs only the generic condition-spec check, so search conditions on extension items are
        /// not refused here.
        /// </summary>
        public override TResult SatisfiesConstraints<TResult>()
        {
            return CheckConstraint<TResult>(new ExceptionConstraintConditionSpec());
        }

        /// <summary>
        /// Runs the lock check alone for the given journal rows and returns the result with any
        /// "012" errors it set.
        /// </summary>
        public BusinessEntityResult<List<BESlipRow>> SatisfiesMasterLockConstraint(IEnumerable<BEJournalRow> journalRows)
        {
            return CheckConstraint<BusinessEntityResult<List<BESlipRow>>>(
                new ConstraintRefMasterLockFindResult(journalRows)
            );
        }

        #region Nested Type

        private class ConstraintRefMasterLockFindResult : IBusinessConstraint
        {
            private readonly IEnumerable<BEJournalRow> m_JournalRows;

            public ConstraintRefMasterLockFindResult(IEnumerable<BEJournalRow> journalRows)
            {
                m_JournalRows = journalRows;
            }

            /// <summary>
            /// Rejects any context that is not this type with an argument exception. The bu and kmk
            /// tests are independent, so both errors can be set by one call.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCJournalMethodContextFindSlipRowConsiderUnspecifiedHojo;
                if (context == null)
                    throw AccExceptionFactory.CreateArgumentException("methodContext");

                if (UsedLockBu(context))
                    methodContext.SetConstraintError("012", ErrorMessageConstraint.GetRefMasterLockMessage5("部門"));

                if (UsedLockKmk(context))
                    methodContext.SetConstraintError("012", ErrorMessageConstraint.GetRefMasterLockMessage5("勘定科目"));
            }

            /// <summary>
            /// With bu management off, bu locks never apply. Otherwise the method returns true at
            /// the first ref master whose bu is in the find-locked set.
            /// </summary>
            private bool UsedLockBu(BCJournalMethodContextFindSlipRowConsiderUnspecifiedHojo context)
            {
                // 【注意】使用しない時は false を返す。
                if (context.XComp.Comp.BuManageMode == BuManageMode.NotManage)
                    return false;

                // Only locks of type Find with a non-zero bu id count; for example, (bu 2, Find)
                // and (bu 0, Find) give {2}.
                var buLockedIds = new HashSet<int>(
                    context.MasterLocks.Where(target => target.LockBuId != 0 && target.LockType == MasterLockType.Find)
                                       .Select(target => target.LockBuId));

                return m_JournalRows.Any(row =>
                {
                    foreach (var refMaster in row.JournalRefMasterList)
                    {
                        // In mode All, a ref master is left out when its kmk was not loaded, or
                        // when that kmk belongs to the common tax payment group and the ref
                        // master's bu is the common bu. In mode All, bu 2 being locked and a
                        // common tax payment kmk charged to a common bu whose id is 2 gives no
                        // hit.
                        BEKmk kmk;
                        // 【注意】使用するで、勘定科目が見つからない場合、または勘定科目共通部門負担で且つ、共通部門負担設定と同じ場合はチェックしない。
                        if (context.XComp.Comp.BuManageMode == BuManageMode.All
                            && (!context.KmkDictionary.TryGetValue(refMaster.KmkId, out kmk)
                                || (kmk.IsGroupType(KmkAttributeGroupType.CommonTaxPayment)
                                    && refMaster.BuId == context.CommonBu.Id)))
                        {
                            continue;
                        }

                        if (buLockedIds.Contains(refMaster.BuId))
                            return true;
                    }

                    return false;
                });
            }

            /// <summary>
            /// Returns true at the first ref master whose kmk id has a find lock; no bu mode or kmk
            /// exemption applies here.
            /// </summary>
            private bool UsedLockKmk(BCJournalMethodContextFindSlipRowConsiderUnspecifiedHojo context)
            {
                var kmkLockedIds = new HashSet<int>(
                    context.MasterLocks.Where(target => target.LockKmkId != 0 && target.LockType == MasterLockType.Find)
                                       .Select(target => target.LockKmkId));

                return m_JournalRows.Any(row =>
                {
                    foreach (var refMaster in row.JournalRefMasterList)
                    {
                        if (kmkLockedIds.Contains(refMaster.KmkId))
                            return true;
                    }

                    return false;
                });
            }
        }

        #endregion

        #endregion

        #region Retrieve Dependency Master

        /// <summary>
        /// Null rows are skipped and the debit and credit hojo ids are merged without duplicates;
        /// (Dr 1, Cr 1) yields only 1.
        /// </summary>
        protected override IEnumerable<int> CreateRetrieveTargetHojoIds(IEnumerable<BESlipRow> entities)
        {
            return
                entities
                    .Where(target => target != null)
                    .SelectMany(target => new[] { target.DrHojoId, target.CrHojoId })
                    .Distinct();
        }

        /// <summary>
        /// Yields the debit, credit, debit tax and credit tax kmk ids of every non-null row, each
        /// id once.
        /// </summary>
        protected override IEnumerable<int> CreateRetrieveTargetKmkIds(IEnumerable<BESlipRow> entities)
        {
            return
                entities
                    .Where(target => target != null)
                    .SelectMany(target => new[] { target.DrKmkId, target.CrKmkId, target.DrTaxKmkId, target.CrTaxKmkId })
                    .Distinct();
        }

        /// <summary>
        /// Yields each debit and credit tax class id once, ignoring null rows.
        /// </summary>
        protected override IEnumerable<int> CreateRetrieveTargetTaxClassIds(IEnumerable<BESlipRow> entities)
        {
            return
                entities
                    .Where(target => target != null)
                    .SelectMany(target => new[] { target.DrTaxClassId, target.CrTaxClassId })
                    .Distinct();
        }

        /// <summary>
        /// 依存するマスタデータを取得します。
        /// </summary>
        /// <param name="slipRows">対象の伝票行。</param>
        /// <returns>処理が正常終了した時は<b>true</b>、それ以外は<b>false</b>。</returns>
        public bool RetrieveMasters(IEnumerable<BESlipRow> slipRows)
        {
            // Short-circuits on the first failing step. XComp comes first because RetrieveKmk
            // reads its attribute pattern, and the kmk, master locks and common bu loaded here are
            // what the lock check needs.
            return RetrieveXComp()
                && RetrieveLogOnAreaUser(true)
                && RetrieveTaxClass(slipRows)
                && RetrieveKmk()
                && RetrieveHojo(slipRows)
                && RetrieveMasterLocks()
                && RetrieveCommonBu();
        }

        /// <summary>
        /// <para>勘定科目を取得する。</para>
        /// </summary>
        private bool RetrieveKmk()
        {
            // Finds all kmk for the company's default attribute pattern, independent of which ids
            // the slip rows use.
            BusinessEntityResult<List<BEKmk>> result = BCFactory.Instance.CreateBCKmk()
                                                        .Find(new BEKmkCondition
                                                                {
                                                                    Pattern = this.XComp.Comp.DefaultKmkAttributePattern
                                                                });

            if (result.Status == BusinessStatus.Error)
            {
                // Takes the three characters from index 8 of the error code; the code must be at
                // least 11 characters long or Substring throws.
                this.SetConstraintError(result.ErrorCode.Substring(8,3), result.ErrorMessage);
                return false;
            }

            // Fills KmkDictionary, which the bu lock check uses to decide which ref masters to
            // exempt.
            AddRangeToMasterDictionary(this.KmkDictionary, result.Target);

            return true;
        }


        #endregion
    }
}
