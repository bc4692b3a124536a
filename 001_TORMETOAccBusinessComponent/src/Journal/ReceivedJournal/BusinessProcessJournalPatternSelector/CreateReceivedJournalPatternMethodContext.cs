/*
 * Creates a received-journal pattern in three steps: first its transaction-detail key, then the
 * pattern itself, then a create log. The pattern's id and Key come from the newly created key, so
 * the key must be created first. Each step stops at its first error, copies that error into
 * BusinessResult and returns. Steps that already succeeded are not reversed here.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessProcessJournalPatternSelector;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessProcessJournalPatternSelector
{
    /// <summary>
    ///     受入仕訳設定 Create用実行コンテキスト
    /// </summary>
    internal class CreateReceivedJournalPatternMethodContext : WriteMethodContextBase<BEReceivedJournalPattern>
    {
        /// <summary>
        ///     業務エンティティ名を取得する。
        /// </summary>
        public override string EntityName => "受入仕訳設定";

        /// <summary>
        ///     Create用実行コンテキスト インスタンスを作成する。
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="target">業務エンティティ</param>
        public CreateReceivedJournalPatternMethodContext(string methodCode, BEReceivedJournalPattern target)
            : base(methodCode, target)
        {
        }

        /// <summary>
        ///     制約リストを取得する。
        /// </summary>
        protected override IEnumerable<IBusinessConstraint> Constraints
        {
            get
            {
                // The null check runs before the spec check.
                yield return new ExceptionConstraintNotNull();
                yield return new ExceptionConstraintSpec();
            }
        }

        /// <summary>
        ///     業務処理を実行する。
        /// </summary>
        protected override BusinessEntityResult<BEReceivedJournalPattern> ExecuteBusinessMethod()
        {
            // The key is created first because the inserted pattern takes its id from the created
            // key.
            var createdKey = BCFactory.Instance.CreateBCTransactionDetailKeyInternal().Create_Internal(Target.Key);
            if (createdKey.Status == BusinessStatus.Error)
            {
                // The error is copied into BusinessResult, and BusinessResult.Target stays unset.
                this.SetAccConstraintError(createdKey);
                return BusinessResult;
            }

            // The insert uses a new entity built around the created key rather than the caller's
            // Target.
            var insertTarget = CreateInsertTarget(Target, createdKey.Target);

            var created = BCFactory.Instance.CreateBCReceivedJournalPatternInternal().Create_Internal(insertTarget);
            if (created.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(created);
                return BusinessResult;
            }

            // The log is written from the caller's Target, not from the inserted entity.
            var logged = new EntryOperationLogContext(Target).EntryCreateLog();
            if (logged.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(logged);
                return BusinessResult;
            }

            // The returned entity is the one produced by the insert, not Target.
            BusinessResult.Target = created.Target;
            return BusinessResult;
        }


        /// <summary>
        /// Copies only the listed fields. The id and Key both come from the created key, so any
        /// other field of target is not carried over.
        /// </summary>
        private BEReceivedJournalPattern CreateInsertTarget(BEReceivedJournalPattern target, BETransactionDetailKey key)
        {
            return new BEReceivedJournalPattern(key.Id)
            {
                MainBuId = target.MainBuId,
                MatchElements = target.MatchElements,
                FeeElements = target.FeeElements,
                SummaryText = target.SummaryText,
                FeeSummaryText = target.FeeSummaryText,
                Key = key
            };
        }
    }
}
