/*
 * Implements the find operation for received-journal patterns. After a spec check on the
 * condition, master locks are retrieved, the matching patterns are selected without an update
 * lock, and each returned pattern is passed through both master-lock checks. Lock work is done by
 * a MasterLockContext helper that the IMasterLockMethodContext members forward to.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessComponentReceivedJournalPattern
{
    /// <summary>
    /// Findのメソッドコンテキストクラス
    /// </summary>
    internal class FindMethodContext : ReadMethodContextBase<BEReceivedJournalPattern, BEReceivedJournalPatternCondition>, IMasterLockMethodContext
    {
        /// <summary>
        /// Built in the constructor. ExecuteBusinessMethod reaches it only through
        /// RetrieveMasterLocks and the two CheckMasterLock overloads.
        /// </summary>
        private readonly MasterLockContext m_MasterLockContext;
        /// <summary>
        /// エンティティ名プロパティ
        /// </summary>
        public override String EntityName
        {
            get { return "受入仕訳設定"; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="condition">条件</param>
        public FindMethodContext(String methodCode, BEReceivedJournalPatternCondition condition)
            : base(methodCode, condition)
        {
            m_MasterLockContext = new MasterLockContext(this, this.Comp.Comp);
        }

        /// <summary>
        /// コンストレイントリストプロパティ
        /// </summary>
        protected override IEnumerable<IBusinessConstraint> Constraints
        {
            // Only the condition's spec is checked. Reading has no lock, existence or update
            // constraint.
            get
            {
                // COMMON
                yield return new ExceptionConstraintConditionSpec();
            }
        }

        /// <summary>
        /// ビジネスメソッドプロパティ
        /// </summary>
        /// <returns>エンティティリザルト</returns>
        protected override BusinessEntityResult<List<BEReceivedJournalPattern>> ExecuteBusinessMethod()
        {
            // Lock retrieval runs before the select. If it reports failure, the current
            // BusinessResult is returned and no patterns are read.
            if (!this.RetrieveMasterLocks())
            {
                return this.BusinessResult;
            }
            // Passing false selects without an update lock. Retrieve in the write contexts takes
            // this flag from the caller instead.
            this.BusinessResult.Target = DAFactory.Instance.CreateDAReceivedJournalPattern().Select(this.Condition, false);
            this.BusinessResult.Target.ForEach(target =>
            {
                // NOTE: 得られたエンティティにロック済みのマスタが含まれているか確認
                this.CheckMasterLock((IKmkMasterLock)target);
                this.CheckMasterLock((IBuMasterLock)target);
            });
            return this.BusinessResult;
        }

        #region IMasterLockMethodContext メンバ

        /// <summary>
        /// マスタロックリストプロパティ
        /// </summary>
        public List<BEMasterLock> MasterLocks
        {
            get { return m_MasterLockContext.MasterLocks; }
        }

        /// <summary>
        /// マスタロックを取得します。
        /// </summary>
        /// <returns>成功したかどうか</returns>
        public bool RetrieveMasterLocks()
        {
            return m_MasterLockContext.RetrieveMasterLocks();
        }

        /// <summary>
        /// テンポラリ会計科目月、テンポラリテンポラリ会計科目日にチェックを行おうとしたことを記録しておきます。
        /// エラーがあればBusinessResultにIBusinessConstraintErrorを追加します。
        /// </summary>
        /// <param name="entity">エンティティ</param>
        public void CheckMasterLock(IKmkMasterLock entity)
        {
            m_MasterLockContext.CheckMasterLock(entity);
        }

        /// <summary>
        /// テンポラリ部門月、テンポラリ部門日、テンポラリ集計単位にチェックを行おうとしたことを記録しておきます。
        /// エラーがあればBusinessResultにIBusinessConstraintErrorを追加します。
        /// </summary>
        /// <param name="entity">エンティティ</param>
        public void CheckMasterLock(IBuMasterLock entity)
        {
            m_MasterLockContext.CheckMasterLock(entity);
        }

        #endregion
    }
}
