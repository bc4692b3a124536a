/*
 * Converts the consumption tax classes of all received journal settings to the 8 percent
 * reduced-rate classes in a single data access call, run after the ConstraintBeginAllLocks
 * constraint. The method has no target entity; only the business result's status comes back.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessComponentReceivedJournalPattern
{
    /// <summary>
    /// 受入仕訳設定の消費税区分を8％軽減税率対応の区分に更新するメソッドコンテキストクラス
    /// </summary>
    internal class Update8PercentTaxClassMethodContext : MethodContextBase<AccBusinessResult>
    {
        /// <summary>
        /// エンティティ名プロパティ
        /// </summary>
        public override String EntityName
        {
            get { return "受入仕訳設定"; }
        }

        /// <summary>
        /// ロック名プロパティ
        /// </summary>
        public override String LockName
        {
            // Lock name under which the lock constraints register this entity.
            get { return "ReceivedJournalPattern"; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        public Update8PercentTaxClassMethodContext(String methodCode)
            : base(methodCode)
        {
        }

        /// <summary>
        /// コンストレイントリストプロパティ
        /// </summary>
        protected override IEnumerable<IBusinessConstraint> Constraints
        {
            // The only constraint is the all-locks one, since the update applies to every setting
            // rather than a single target.
            get { yield return new ConstraintBeginAllLocks(); }
        }

        /// <summary>
        /// 消費税区分を更新します。
        /// </summary>
        /// <returns>処理結果</returns>
        protected override AccBusinessResult ExecuteBusinessMethod()
        {
            // Any value the data access call returns is discarded, so the result carries no row
            // count.
            DAFactory.Instance.CreateDAReceivedJournalPattern().Update8PercentTaxClass();
            return this.BusinessResult;
        }
    }
}
