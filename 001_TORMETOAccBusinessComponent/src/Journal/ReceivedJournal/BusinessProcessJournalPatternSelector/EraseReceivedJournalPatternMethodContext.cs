/*
 * Erases a received-journal pattern, then its transaction-detail key, then writes a delete log.
 * The pattern is removed before the key it uses. Each step stops at its first error, copies that
 * error into BusinessResult and returns. A successful erase leaves BusinessResult.Target unset.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessProcessJournalPatternSelector;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessProcessJournalPatternSelector
{
    /// <summary>
    ///     受入仕訳設定 Erase用実行コンテキスト
    /// </summary>
    internal class EraseReceivedJournalPatternMethodContext : WriteMethodContextBase<BEReceivedJournalPattern>
    {
        /// <summary>
        ///     業務エンティティ名を取得する。
        /// </summary>
        public override string EntityName => "受入仕訳設定";

        /// <summary>
        ///     Erase用実行コンテキスト インスタンスを作成する。
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="target">業務エンティティ</param>
        public EraseReceivedJournalPatternMethodContext(string methodCode, BEReceivedJournalPattern target)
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
            // The pattern is erased before its key, so the pattern never outlives its key.
            var erased = BCFactory.Instance.CreateBCReceivedJournalPatternInternal().Erase_Internal(Target);
            if (erased.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(erased);
                return BusinessResult;
            }

            // This uses Target.Key, so the caller's Target must carry its key.
            var erasedKey = BCFactory.Instance.CreateBCTransactionDetailKeyInternal().Erase_Internal(Target.Key);
            if (erasedKey.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(erasedKey);
                return BusinessResult;
            }

            // The delete log is written only after both erases succeed.
            var logged = new EntryOperationLogContext(Target).EntryDeleteLog();
            if(logged.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(logged);
                return BusinessResult;
            }

            // Target is not set on success, so callers read the status only.
            return BusinessResult;
        }
    }
}
