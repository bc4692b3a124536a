/*
 * Deletes one transaction detail key. Constraints check that the target is non-null, take the
 * lock, and confirm the row exists by loading it through TransactionDetailKeyFinder.Retrieve with
 * the ID from GetTargetId. A delete refused by the foreign key from received journal settings or
 * from logs becomes constraint error 005 instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessComponentTransactionDetailKey
{
    /// <summary>
    /// 取引明細キーの削除のメソッドコンテキストクラス
    /// </summary>
    internal class EraseMethodContext : WriteMethodContextBase<BETransactionDetailKey>
    {
        /// <summary>エンティティ名</summary>
        public override String EntityName => "取引明細キー";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="target">ターゲット</param>
        public EraseMethodContext(String methodCode, BETransactionDetailKey target)
            : base(methodCode, target)
        {
        }

        /// <summary>制約</summary>
        protected override IEnumerable<IBusinessConstraint> Constraints
        {
            get
            {
                yield return new ExceptionConstraintNotNull();
                // The lock is taken before the existence check; a missing row yields error 003.
                yield return new ConstraintBeginLock();
                yield return new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(EntityName));
            }
        }

        /// <summary>取引明細キーを削除します。受入仕訳設定やログが参照していれば削除できません。</summary>
        protected override BusinessEntityResult<BETransactionDetailKey> ExecuteBusinessMethod()
        {
            try
            {
                DAFactory.Instance.CreateDATransactionDetailKey().Delete(this.Target);
            }
            catch (ReferenceConstraintException ex)
                when (ex.Constraint == BCReceivedJournalPattern.DbConstraints.FK_ReceivedJournalPattern_TransactionDetailKeyId
                    || ex.Constraint == "FK_ReceivedJournalLog_TransactionDetailKeyId")
            {
                // Only the two named foreign keys are caught; any other reference violation or
                // failure propagates, while these two leave error 005 on the result.
                this.SetConstraintError(new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage(EntityName, "受入仕訳", "削除")));
            }
            // Returned both after a successful delete and after error 005 was set.
            return this.BusinessResult;
        }

        /// <summary>ロック・存在確認の対象ID</summary>
        protected override int GetTargetId() => this.Target.Id;

        /// <summary>取引明細キーを取得します。</summary>
        public override bool Retrieve(int id, bool forUpdate) => TransactionDetailKeyFinder.Retrieve(this, id, forUpdate);
    }
}
