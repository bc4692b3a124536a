/*
 * Saves a batch of received-journal status records, inserting those with no stored row and
 * updating those that have one. The constraints run in order: the collection is not null, each
 * item meets its spec, all locks are taken, and each target is compared with its stored row. The
 * comparison step loads the stored rows into Sources with forUpdate set to true.
 * ExecuteBusinessMethod then uses those same rows to split targets into inserts and updates, so
 * that constraint must have run first. Unlock calls the base release only when this context itself
 * took a valid, non-repeated lock.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessComponentTransactionDetail;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessComponentTransactionDetail
{
    /// <summary>
    ///     受入仕訳状態 BatchModify用実行コンテキスト
    /// </summary>
    internal class BatchModifyStatusMethodContext :
        WriteCollectionMethodContextBase<BEReceivedJournalStatus>
    {
        /// <summary>
        ///     業務エンティティ名を取得する。
        /// </summary>
        public override string EntityName => "受入仕訳状態";

        /// <summary>
        ///     同時排他のためのロック名を取得する。
        /// </summary>
        public override string LockName => "ReceivedJournalStatus";

        /// <summary>
        ///     BatchModify用実行コンテキスト インスタンスを作成する。
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="targets">BatchModify対象の業務エンティティ</param>
        public BatchModifyStatusMethodContext(string methodCode, IEnumerable<BEReceivedJournalStatus> targets) :
            base(methodCode, targets)
        {
        }

        /// <summary>
        ///     制約リストを取得する。
        /// </summary>
        protected override IEnumerable<IBusinessConstraint> Constraints
        {
            get
            {
                // Order matters: the null and spec checks run before any lock is taken, and the
                // locks are held before the stored rows are read for comparison.
                yield return new ExceptionConstraintCollectionNotNull<BEReceivedJournalStatus>();
                yield return new ExceptionConstraintCollectionSpec<BEReceivedJournalStatus>();
                yield return new ConstraintBeginAllLocks();
                yield return new ConstraintCollection未変更1();
            }
        }

        /// <summary>
        ///     業務処理を実行する。
        /// </summary>
        protected override BusinessEntityResult<List<BEReceivedJournalStatus>> ExecuteBusinessMethod()
        {
            // Sources holds the stored rows loaded by the comparison constraint. For example,
            // targets with ids 1, 2 and 3 against Sources holding only id 2 give inserts 1 and 3
            // and an update of 2.
            var sourceIds =
                new HashSet<MLTransactionDetailId>(Sources.Select(source => source.TransactionDetailId));
            // A lookup returns an empty sequence for a missing key, so lookup[false] is empty when
            // every target already exists, and lookup[true] is empty when none does.
            var lookup = Targets.ToLookup(target => sourceIds.Contains(target.TransactionDetailId));
            var insert = lookup[false];
            var update = lookup[true];

            // Both data-access calls are made even when their sequence is empty.
            var inserted = DAFactory.Instance.CreateDATransactionDetail().InsertReceivedJournalStatus(insert);
            var updated = DAFactory.Instance.CreateDATransactionDetail().UpdateReceivedJournalStatus(update);

            // The result lists inserted rows first and updated rows after, so its order can differ
            // from the order of Targets.
            BusinessResult.Target = new List<BEReceivedJournalStatus>(inserted);
            BusinessResult.Target.AddRange(updated);

            return BusinessResult;
        }

        /// <summary>
        ///     ロック解除する。
        /// </summary>
        public override void Unlock()
        {
            // No release is attempted when locking never produced a result or ended in an error.
            if (LockResult == null || LockResult.Status == BusinessStatus.Error)
            {
                return;
            }

            // A lock marked as repeated, or one that was not taken, is left alone, so only the
            // context that acquired the lock calls base.Unlock.
            if (!LockResult.IsLocked || LockResult.IsRepeatedLock)
            {
                return;
            }

            base.Unlock();
        }

        #region 制約

        /// <summary>
        ///     制約 - 未変更1
        /// </summary>
        private class ConstraintCollection未変更1 : IBusinessConstraint
        {
            /// <summary>
            ///     制約を検査する。
            /// </summary>
            /// <param name="methodContext">実行コンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                // The constraint reads Sources and Targets, so it only works with this context
                // type.
                var context = methodContext as BatchModifyStatusMethodContext;
                if (context == null)
                {
                    throw new TormetoArgumentException(
                        "実行コンテキストに想定外のオブジェクトが設定されています。BatchModifyStatusMethodContext を設定してください。");
                }

                if (context.Sources == null)
                {
                    // Loads the stored rows for every target id with forUpdate true, and fills
                    // Sources for later use by ExecuteBusinessMethod.
                    if (!context.RetrieveCollection(
                        context.Targets.Select(target => target.TransactionDetailId),
                        true)
                    )
                    {
                        return;
                    }
                }

                // One constraint instance with error code "004" is reused for every pair.
                var errorConstraint = new ConstraintUpdate(
                    "004", ErrorMessageConstraint.GetUpdateMessage1("受入仕訳状態"));

                // Only targets that have a stored row are compared, and checking stops at the
                // first error.
                foreach (var targetSourcePair in context.GetTargetSourcePairEnumerable())
                {
                    if (context.CheckConstraint(
                            errorConstraint, targetSourcePair).Status == BusinessStatus.Error)
                    {
                        return;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// This is shared state between the comparison constraint and ExecuteBusinessMethod, and it
        /// stays null until RetrieveCollection runs.
        /// </summary>
        private IEnumerable<BEReceivedJournalStatus> Sources { get; set; }

        private bool RetrieveCollection(IEnumerable<MLTransactionDetailId> ids, bool forUpdate)
        {
            Sources = DAFactory.Instance.CreateDATransactionDetail().SelectReceivedJournalState(ids, forUpdate);

            return true;
        }

        private IEnumerable<TargetSourcePair> GetTargetSourcePairEnumerable()
        {
            // ToDictionary throws if two stored rows share a TransactionDetailId.
            var sourceDict = Sources.ToDictionary(source => source.TransactionDetailId);

            // The query is deferred, and targets with no stored row are skipped because they are
            // the future inserts.
            return from target in Targets
                where sourceDict.ContainsKey(target.TransactionDetailId)
                select new TargetSourcePair(target, sourceDict[target.TransactionDetailId]);
        }

        /// <summary>
        /// The base check works on the single Target and Source, so each pair is swapped in
        /// temporarily. The finally block restores the previous values even if the check throws.
        /// </summary>
        private BusinessEntityResult<List<BEReceivedJournalStatus>> CheckConstraint(
            IBusinessConstraint constraint, TargetSourcePair targetSourcePair)
        {
            var oldTarget = Target;
            var oldSource = Source;
            try
            {
                Target = targetSourcePair.Target;
                Source = targetSourcePair.Source;

                return (BusinessEntityResult<List<BEReceivedJournalStatus>>) base.CheckConstraint(constraint);
            }
            finally
            {
                Target = oldTarget;
                Source = oldSource;
            }
        }

        /// <summary>
        /// Holds a target together with its stored row for one comparison.
        /// </summary>
        private class TargetSourcePair
        {
            /// <summary>
            ///     更新対象のエンティティ
            /// </summary>
            public BEReceivedJournalStatus Target { get; }

            /// <summary>
            ///     更新前のエンティティ
            /// </summary>
            public BEReceivedJournalStatus Source { get; }

            public TargetSourcePair(BEReceivedJournalStatus target, BEReceivedJournalStatus source)
            {
                Target = target;
                Source = source;
            }
        }
    }
}
