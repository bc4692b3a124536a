/*
 * Searches transaction detail keys: the condition's specification is validated, then the data
 * access layer selects matching rows without locking them and the list becomes the business
 * result's target.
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
    /// 取引明細キーの取得のメソッドコンテキストクラス
    /// </summary>
    internal class FindMethodContext : ReadMethodContextBase<BETransactionDetailKey, BETransactionDetailKeyCondition>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="condition">条件</param>
        public FindMethodContext(String methodCode, BETransactionDetailKeyCondition condition)
            : base(methodCode, condition)
        {
        }

        /// <summary>制約</summary>
        protected override IEnumerable<IBusinessConstraint> Constraints
        {
            // Only the search condition is validated, as a plain read takes no lock and needs no
            // existence check.
            get { yield return new ExceptionConstraintConditionSpec(); }
        }

        /// <summary>取引明細キーを検索します。</summary>
        protected override BusinessEntityResult<List<BETransactionDetailKey>> ExecuteBusinessMethod()
        {
            // false requests no update lock on the selected rows.
            this.BusinessResult.Target = DAFactory.Instance.CreateDATransactionDetailKey().Select(this.Condition, false);
            return this.BusinessResult;
        }
    }
}
