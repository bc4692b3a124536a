/*
 * Prepares and checks the reading of one journal, optionally for update. SatisfiesConstraints adds
 * a lock-begin constraint only when the context was built for update, then always adds the
 * journal-existence constraint. RetrieveMaster loads company data and master locks only if they
 * are not already held, then loads account masters for the journal in Source, and stops with false
 * at the first failure. CheckMatchMasterLock turns on master-lock matching for three specific
 * program IDs only.
 */
using TORMETO.Acc.BusinessComponent.Constraints.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 仕訳　メソッドコンテキスト　参照
    /// </summary>
    internal class BCJournalMethodContextJournalGet : BCJournalMethodContextJournalBase
    {
        #region プロパティ

        /// <summary>
        /// 更新かどうか
        /// </summary>
        private bool ForUpdate { get; set; }

        #endregion


        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="forUpdate"></param>
        public BCJournalMethodContextJournalGet(bool forUpdate)
        {
            // Every constructor only stores this flag, and SatisfiesConstraints reads it to decide
            // whether a lock is begun.
            this.ForUpdate = forUpdate;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="forUpdate"></param>
        public BCJournalMethodContextJournalGet(BusinessResult result, bool forUpdate)
            :base(result)
        {
            this.ForUpdate = forUpdate;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="masterContainer"></param>
        /// <param name="forUpdate"></param>
        public BCJournalMethodContextJournalGet(BusinessResult result, JournalMasterContainer masterContainer, bool forUpdate)
            :base(result, masterContainer)
        {
            this.ForUpdate = forUpdate;
        }

        #endregion


        #region プロパティ

        /// <summary>
        /// マスターロックチェック有無
        /// </summary>
        public override bool CheckMatchMasterLock
        {
            get
            {
                // The result is true only when ProgramId equals one of these three exact strings;
                // any other value, including null, gives false.
                return (this.ProgramId == "A230" || this.ProgramId == "A240" || this.ProgramId == "A250");
            }
        }

        #endregion


        #region メソッド

        /// <summary>
        /// 制約
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <returns></returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            var constraints = new System.Collections.Generic.List<IBusinessConstraint>();

            if (this.ForUpdate)
            {
                // This is added before the existence constraint, so it comes first in the list
                // handed to CheckConstraints.
                constraints.Add(new ConstraintBeginLock());
            }

            // The Modify context passes true to this constraint instead of false.
            constraints.Add(new ConstraintExistJournal(false));

            return this.CheckConstraints<TResult>(constraints);
        }

        /// <summary>
        /// マスタ参照
        /// </summary>
        /// <returns></returns>
        public bool RetrieveMaster()
        {
            // This is an explicit cast, so a Source that is not a BEJournal throws here instead of
            // returning false.
            var journal = (BEJournal)this.Source;

            // XComp is fetched only when it is missing, so repeated calls on the same context
            // reuse the loaded value.
            if (XComp == null)
            {
                if (!RetrieveXComp())
                {
                    return false;
                }
            }

            if (MasterLocks == null)
            {
                if (!RetrieveMasterLocks())
                {
                    return false;
                }
            }

            // Account masters are loaded last, using the journal's own entries, and only after
            // company data and master locks are in place.
            if (!this.RetrieveKmk(journal))
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
