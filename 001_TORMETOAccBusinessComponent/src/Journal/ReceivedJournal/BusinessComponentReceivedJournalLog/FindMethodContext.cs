/*
 * Searches received journal log entries: the only constraint validates the condition's
 * specification, then the data access layer selects the matching rows and the list becomes the
 * business result's target.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessComponentReceivedJournalLog
{
    /// <summary>
    /// 受入仕訳ログの取得のメソッドコンテキストクラス
    /// </summary>
    internal class FindMethodContext : ReadMethodContextBase<BEReceivedJournalLog, BEReceivedJournalLogCondition>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="condition">条件</param>
        public FindMethodContext(String methodCode, BEReceivedJournalLogCondition condition)
            : base(methodCode, condition)
        {
        }

        /// <summary>制約</summary>
        protected override IEnumerable<IBusinessConstraint> Constraints
        {
            // Only the search condition is validated; no lock or existence check applies to a
            // read.
            get { yield return new ExceptionConstraintConditionSpec(); }
        }

        /// <summary>受入仕訳ログを検索します。</summary>
        protected override BusinessEntityResult<List<BEReceivedJournalLog>> ExecuteBusinessMethod()
        {
            // false selects without an update lock, so the returned rows stay unlocked.
            this.BusinessResult.Target = DAFactory.Instance.CreateDAReceivedJournalLog().Select(this.Condition, false);
            return this.BusinessResult;
        }
    }
}
