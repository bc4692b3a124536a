/*
 * Modifies a received-journal pattern together with its transaction-detail key and records a
 * modify log. GetTargetId uses the pattern's KeyId as the resource id. Retrieve loads the stored
 * pattern and its key by that id into Source, and the modify log later compares against Source.
 * ExecuteBusinessMethod updates the key first, places the returned key on Target, and then updates
 * the pattern. Each step stops at its first error with that error copied into BusinessResult.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessProcessJournalPatternSelector;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessProcessJournalPatternSelector
{
    /// <summary>
    ///     受入仕訳設定 Modify用実行コンテキスト
    /// </summary>
    internal class ModifyReceivedJournalPatternMethodContext : WriteMethodContextBase<BEReceivedJournalPattern>
    {
        /// <summary>
        ///     業務エンティティ名を取得する。
        /// </summary>
        public override string EntityName => "受入仕訳設定";

        /// <summary>
        ///     Modify用実行コンテキスト インスタンスを作成する。
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="target">業務エンティティ</param>
        public ModifyReceivedJournalPatternMethodContext(string methodCode, BEReceivedJournalPattern target)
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
                yield return new ExceptionConstraintNotNull();
                yield return new ExceptionConstraintSpec();
                // This check fails with code "003" and a not-exist message when the pattern cannot
                // be found.
                yield return new ConstraintExist(
                    false, "003", ErrorMessageConstraint.GetNotExistMessage1(EntityName));
            }
        }

        /// <summary>
        ///     業務処理を実行する。
        /// </summary>
        protected override BusinessEntityResult<BEReceivedJournalPattern> ExecuteBusinessMethod()
        {
            // The key is modified before the pattern.
            var modifiedKey =
                BCFactory.Instance.CreateBCTransactionDetailKeyInternal()
                    .Modify_Internal(Target.Key);
            if (modifiedKey.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(modifiedKey);
                return BusinessResult;
            }

            // Target takes the key as returned by the modify, so the pattern update and the log
            // use it.
            Target.Key = modifiedKey.Target;

            var modified =
                BCFactory.Instance.CreateBCReceivedJournalPatternInternal().Modify_Internal(Target);
            if (modified.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(modified);
                return BusinessResult;
            }

            // Source must hold the stored pattern set by Retrieve, because the log compares it
            // against Target using Comp.Comp and CollationType.
            var logged = new EntryOperationLogContext(Target).EntryModifyLog((BEReceivedJournalPattern) Source, Comp.Comp, CollationType);
            if (logged.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(logged);
                return BusinessResult;
            }

            BusinessResult.Target = modified.Target;
            return BusinessResult;
        }

        /// <summary>
        ///     取得したいリソースのIDを取得する。
        /// </summary>
        protected override int GetTargetId()
        {
            // The pattern id and the key id are the same value, as Create builds each pattern from
            // its key's id.
            return Target.KeyId;
        }

        /// <summary>
        ///     リソースをロックして、ターゲットにセットする。
        /// </summary>
        /// <param name="id">リソースのキー</param>
        /// <param name="forUpdate">ロックするかのフラグ</param>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // The pattern is looked up by the single id.
            var result =
                BCFactory.Instance.CreateBCReceivedJournalPatternInternal()
                    .Find_Internal(new BEReceivedJournalPatternCondition(new[] { id }));
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return false;
            }

            // A missing pattern returns false without setting an error.
            if (result.Target.Count == 0)
            {
                return false;
            }

            // The key is looked up by the same id as the pattern.
            var keyResult = BCFactory.Instance.CreateBCTransactionDetailKeyInternal().Find_Internal(
                new BETransactionDetailKeyCondition(new[] { id }));
            if (keyResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(keyResult);
                return false;
            }

            if (keyResult.Target.Count == 0)
            {
                return false;
            }

            // Only the first match is used, and the stored key is attached before it becomes
            // Source.
            var pattern = result.Target[0];
            pattern.Key = keyResult.Target[0];
            Source = pattern;

            return true;
        }
    }
}
