/*
 * Resolves an ID for each transaction detail key in a batch. A key with an equal stored key gets
 * that stored entity; otherwise it is inserted and the inserted entity is used. ConvertAll keeps
 * the input order, one result per target.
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
    /// 取引明細キーのID採番のメソッドコンテキストクラスです。
    /// 登録済みのキーはそのIDを、未登録のキーは登録して採番したIDを設定します。
    /// </summary>
    internal class AssignKeyIdMethodContext : WriteCollectionMethodContextBase<BETransactionDetailKey>
    {
        /// <summary>エンティティ名</summary>
        public override String EntityName => "取引明細キー";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="targets">ターゲット</param>
        public AssignKeyIdMethodContext(String methodCode, IEnumerable<BETransactionDetailKey> targets)
            : base(methodCode, targets)
        {
        }

        /// <summary>制約</summary>
        protected override IEnumerable<IBusinessConstraint> Constraints
        {
            get
            {
                // The collection must be non-null and each element must pass spec validation
                // before any lookup or insert runs.
                yield return new ExceptionConstraintCollectionNotNull<BETransactionDetailKey>();
                yield return new ExceptionConstraintCollectionSpec<BETransactionDetailKey>();
            }
        }

        /// <summary>IDを採番します。</summary>
        protected override BusinessEntityResult<List<BETransactionDetailKey>> ExecuteBusinessMethod()
        {
            var da = DAFactory.Instance.CreateDATransactionDetailKey();
            this.BusinessResult.Target = this.Targets.ConvertAll(target =>
            {
                // FindSameKey queries by source detail type and filters by key equality; when
                // several rows match, the first is taken.
                var existing = TransactionDetailKeyFinder.FindSameKey(target).FirstOrDefault();
                // No match means a new row; e.g. two targets, one already stored and one new,
                // yield the stored entity and the freshly inserted one.
                return existing ?? da.Insert(target);
            });
            return this.BusinessResult;
        }
    }
}
