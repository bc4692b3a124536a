/*
 * Method context for ClearHsID. It names its synchronization lock JournalHeader, and its
 * constraint check runs a single ConstraintBeginAllLocks constraint through the inherited
 * CheckConstraint, returning the outcome as an AccBusinessResult.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// ClearHsIDメソッド固有のメソッドコンテキストを扱います。
    /// </summary>
    internal class BCJournalMethodContextClearHsID : BCJournalMethodContextBase
    {
        /// <summary>同期ロックに使用するキー値を取得します。</summary>
        protected override string SyncLockName { get { return "JournalHeader"; } }

        #region コンストラクタ

        public BCJournalMethodContextClearHsID()
            : base() { }

        public BCJournalMethodContextClearHsID(BusinessResult result)
            : base(result) { }

        public BCJournalMethodContextClearHsID(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer) { }
        #endregion

        public AccBusinessResult SatisfiesConstraints()
        {
            return CheckConstraint<AccBusinessResult>(new ConstraintBeginAllLocks());
        }
    }
}
