/*
 * Inserts one transaction detail key after checking that it is non-null, passes spec validation
 * and is unique. For uniqueness it serves ConstraintUniqueTransactionDetailKey:
 * RetrieveBETransactionDetailKeyList stores the rows holding an equal key, and IsTargetUnique then
 * requires that each has the target's ID.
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
    /// 取引明細キーの追加のメソッドコンテキストクラス
    /// </summary>
    internal class CreateMethodContext : WriteMethodContextBase<BETransactionDetailKey>, ITransactionDetailKeyUniqueMethodContext
    {
        /// <summary>
        /// Null until RetrieveBETransactionDetailKeyList runs; IsTargetUnique must not be read
        /// before that call.
        /// </summary>
        private List<BETransactionDetailKey> m_SameKeyList;

        /// <summary>エンティティ名</summary>
        public override String EntityName => "取引明細キー";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="target">ターゲット</param>
        public CreateMethodContext(String methodCode, BETransactionDetailKey target)
            : base(methodCode, target)
        {
        }

        /// <summary>制約</summary>
        protected override IEnumerable<IBusinessConstraint> Constraints
        {
            get
            {
                yield return new ExceptionConstraintNotNull();
                yield return new ExceptionConstraintSpec();
                // Uniqueness is checked last, once the target is known to be non-null and valid.
                yield return new ConstraintUniqueTransactionDetailKey();
            }
        }

        /// <summary>取引明細キーを登録します。</summary>
        protected override BusinessEntityResult<BETransactionDetailKey> ExecuteBusinessMethod()
        {
            this.BusinessResult.Target = DAFactory.Instance.CreateDATransactionDetailKey().Insert(this.Target);
            return this.BusinessResult;
        }

        /// <summary>同じキーがないか</summary>
        public bool IsTargetUnique => m_SameKeyList.All(key => key.Id == this.Target.Id);

        /// <summary>同じキーの登録済みデータを取得します。</summary>
        public bool RetrieveBETransactionDetailKeyList()
        {
            m_SameKeyList = TransactionDetailKeyFinder.FindSameKey(this.Target);
            // Always succeeds so the constraint moves on to IsTargetUnique; an empty list counts
            // as unique, while any equal key stored under a different ID fails.
            return true;
        }
    }
}
