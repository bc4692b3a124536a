/*
 * Approves or cancels approval for many journals in one pass. The constructor pairs each approval
 * entity with its journal and records the journal's state at that moment. SatisfiesConstraints
 * runs the same constraint set for each pair through one shared approval context. BatchApprove
 * then adjusts each pair, writes all journal headers in one batch update and copies their update
 * times back. NeedsRegistDateZan and BatchRegistDateZan act only on journals whose state differs
 * from the recorded one, so they belong after BatchApprove.
 */
#region using

using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.BusinessOperation;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;

#endregion

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 一括仕訳承認・仕訳承認取消のビジネスコンポーネントの処理文脈
    /// </summary>
    class BCJournalMethodContextJournalBatchApprove
        : BCJournalMethodContextJournalWithBatchRegistDateZan
    {
        /// <summary>
        /// One container per input approval entity, in input order; several containers may point to
        /// the same journal.
        /// </summary>
        private List<JournalApproveContainer> m_JournalApproveContainerList;
        /// <summary>
        /// A single approval context is reused for every container, with Source and Target
        /// reassigned before each check or adjustment.
        /// </summary>
        private BCJournalMethodContextJournalApprove m_ApproveContext;

        /// <summary>
        /// 仕訳に対する処理が承認処理かどうか
        /// </summary>
        public bool IsApproved
        {
            get { return m_ApproveContext.IsApproved; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">業務処理結果</param>
        /// <param name="masterContainer">マスタコレクション</param>
        /// <param name="methodCode">操作コード</param>
        /// <param name="isApproved">承認フラグ。承認に対する処理の場合は true、承認取消に対する処理の場合は false </param>
        /// <param name="beJournalApproveList">更新対象の仕訳承認ビジネスエンティティのリスト</param>
        /// <param name="beJournalList">更新対象の仕訳ビジネスエンティティのリスト</param>
        public BCJournalMethodContextJournalBatchApprove(
            BusinessResult result,
            JournalMasterContainer masterContainer,
            string methodCode,
            bool isApproved,
            IEnumerable<BEJournalApprove> beJournalApproveList,
            IEnumerable<BEJournal> beJournalList
            )
            : base(result, masterContainer)
        {
            this.MethodCode = methodCode;
            m_JournalApproveContainerList = CreateJournalApproveContainerList(beJournalApproveList, beJournalList);
            // The inner context gets this context's business result and master container, so both
            // work on the same objects.
            m_ApproveContext = new BCJournalMethodContextJournalApprove(BusinessResult, MasterContainer, isApproved);
            m_ApproveContext.MethodCode = MethodCode;
        }

        private List<JournalApproveContainer> CreateJournalApproveContainerList(
            IEnumerable<BEJournalApprove> beJournalApproveList,
            IEnumerable<BEJournal> beJournalList
            )
        {
            var result = new List<JournalApproveContainer>();
            foreach (var journalApprove in beJournalApproveList)
            {
                // The approver id is written to the caller's own entity, before it is cloned.
                journalApprove.ApprovalAreaUserId = LogOnAreaUser.Id;

                var container = new JournalApproveContainer();
                container.JournalApprove = journalApprove.Clone();
                // First throws InvalidOperationException when no journal has a header id equal to
                // the approval's JournalHeaderId, so every approval must have a matching journal
                // in beJournalList.
                container.Journal = beJournalList.First(
                        target => target.JournalHeader.Id == container.JournalApprove.JournalHeaderId
                        );
                // The state is recorded before any adjustment, which is what IsChangedJournalState
                // later compares against.
                container.OldState = container.Journal.JournalHeader.State;

                result.Add(container);
            }

            return result;
        }

        /// <summary>
        /// 制約を満足しているかどうか検査する
        /// </summary>
        /// <typeparam name="TResult">検査結果を収めたビジネスエンティティの型</typeparam>
        /// <returns>検査結果</returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            var constraintList = new List<IBusinessConstraint>();
            foreach (var container in m_JournalApproveContainerList)
            {
                m_ApproveContext.Source = container.Journal;
                m_ApproveContext.Target = container.JournalApprove;

                // The list is rebuilt for each container, so no constraint instance is shared
                // between pairs.
                constraintList.Clear();
                constraintList.Add(new ConstraintBeforeJournalLockDate("500"));
                constraintList.Add(new ConstraintJournalDateRestriction("500"));
                constraintList.Add(new ConstraintDeleteState());
                constraintList.Add(new ConstraintApprovalRight());
                constraintList.Add(new ConstraintSelfApproval());
                constraintList.Add(new ConstraintApprovalRankCompare());
                constraintList.Add(new ConstraintApprovalRightCompareForApprove());
                // The check type depends on the approval flag: approval uses the approval lock
                // check, cancellation uses the cancel lock check.
                constraintList.Add(new ConstraintJournalInputLockEntity(
                    m_ApproveContext.IsApproved ? ConstraintCheckType.ApprovalJournalInputLockEntity : ConstraintCheckType.ApprovalCancelJournalInputLockEntity,
                    ConstraintInputLockEntity.MessageType.Detailed,
                    false));

                var result = m_ApproveContext.CheckConstraints<TResult>(constraintList);
                // Checking stops at the first error; with three containers where the second fails,
                // the second's result is returned and the third is never checked.
                if (result.Status == BusinessStatus.Error)
                {
                    return result;
                }
            }

            // Reached only when every container passed; the shared result is cast to TResult, and
            // the cast throws if it is not of that type.
            return (TResult)BusinessResult;
        }

        /// <summary>
        /// 一括承認処理を行う
        /// </summary>
        /// <returns>操作された仕訳承認のコレクション</returns>
        public List<BEJournalApprove> BatchApprove()
        {
            // 承認状態の変更
            foreach (var conatiner in m_JournalApproveContainerList)
            {
                // The value returned by the inner context becomes the approval time of that pair.
                conatiner.JournalApprove.ApprovalDateTime = 
                    m_ApproveContext.AdjustApprovalStateJournal(conatiner.Journal, conatiner.JournalApprove);
            }

            // 一括更新処理
            var daJournal = DAFactory.Instance.CreateDAJournal();
            // All headers go to one batch update in container order; a journal shared by several
            // approvals appears once per approval.
            daJournal.BatchUpdateJournalApproval(
                m_JournalApproveContainerList.Select(container => container.Journal.JournalHeader).ToList());

            // 更新日時の修正
            m_JournalApproveContainerList.ForEach(
                container =>
                {
                    // The header's update time, read after the batch update, is copied so the
                    // returned approval entities carry it.
                    container.JournalApprove.UpdateTime = container.Journal.JournalHeader.UpdateTime;
                    ;
                });

            // 仕訳の配列、仕訳承認の配列
            return m_JournalApproveContainerList.Select(container => container.JournalApprove).ToList();
        }

        /// <summary>
        /// 振替日付機能を使用して更新する仕訳があるかどうかを返す
        /// </summary>
        /// <returns>振替日付機能を使用する仕訳があるかどうか</returns>
        public bool NeedsRegistDateZan()
        {
            // 仕訳承認モードが対象外の場合
            if (XComp.Comp.JournalApprovalMode != JournalApprovalMode.ReflectOnApproval)
            {
                // In any other approval mode the transfer-date step is never needed.
                return false;
            }

            // True if at least one journal's state differs from the state recorded when the
            // context was built.
            return m_JournalApproveContainerList.Exists(container => IsChangedJournalState(container));
        }

        /// <summary>
        /// 振替日付機能の更新対象になる仕訳を取得する
        /// </summary>
        /// <returns></returns>
        private List<BEJournal> GetJournalListForRegistDateZan()
        {
            var changedContainerArray = m_JournalApproveContainerList.Where(container => IsChangedJournalState(container));
            var journalDictionary = new Dictionary<int, BEJournal>();
            foreach (var container in changedContainerArray)
            {
                // Journals are de-duplicated by header id; for containers with ids 7, 3, 7 the
                // result holds two journals, ordered 3 then 7.
                if (!journalDictionary.ContainsKey(container.Journal.JournalHeader.Id))
                {
                    journalDictionary.Add(container.Journal.JournalHeader.Id, container.Journal);
                }
            }

            return journalDictionary.Values.OrderBy(journal => journal.JournalHeader.Id).ToList();
        }

        /// <summary>
        /// 状態が変更された仕訳対承認かどうかを返す
        /// </summary>
        /// <param name="container">仕訳対承認コンテナ</param>
        /// <returns>状態が変更された仕訳対承認かどうか</returns>
        private bool IsChangedJournalState(JournalApproveContainer container)
        {
            return container.Journal.JournalHeader.State != container.OldState;
        }

        /// <summary>
        /// 振替日付機能を使用する一括仕訳承認・仕訳承認取消の処理を行う
        /// </summary>
        /// <returns>操作された仕訳承認の配列が設定された BusinessEntityResult </returns>
        public BusinessEntityResult<List<BEJournalApprove>> BatchRegistDateZan()
        {
            // Passes the de-duplicated, id-ordered list of changed journals to the base class's
            // generic batch method.
            return BatchRegistDateZan<BusinessEntityResult<List<BEJournalApprove>>>(GetJournalListForRegistDateZan());
        }

        /// <summary>
        /// 振替日付機能を呼ぶ前にマスタを再取得します。
        /// </summary>
        /// <param name="beJournalCollection">仕訳ビジネスエンティティのコレクション</param>
        /// <returns>処理が成功したら True, そうでない場合は False</returns>
        protected override bool RetrieveMastreBeforeBatchRegistDateZan(IEnumerable<BEJournal> beJournalCollection)
        {
            // The collection is ignored; only RetrieveTaxKmk is called, and its result decides
            // success.
            return RetrieveTaxKmk();
        }

        /// <summary>
        /// Holds one approval entity (a clone), its journal and the journal state recorded before
        /// processing.
        /// </summary>
        class JournalApproveContainer
        {
            public BEJournalApprove JournalApprove { get; set; }
            public BEJournal Journal { get; set; }
            public JournalState OldState { get; set; }
        }
    }
}
