/*
 * Implements the erase operation for a received-journal pattern. The constraint list covers null
 * and spec checks, a lock, existence and update checks against the stored row, and an input-lock
 * check in Erase mode. The business method then deletes the target through the data-access
 * factory. Retrieve loads the stored row by id into Source, and the master-lock members forward to
 * a MasterLockContext helper.
 */
using TORMETO.Acc.DataAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessComponentReceivedJournalPattern
{
    /// <summary>
    /// Eraseのメソッドコンテキストクラス
    /// </summary>
    internal class EraseMethodContext : WriteMethodContextBase<BEReceivedJournalPattern>, IMasterLockMethodContext
    {
        /// <summary>
        /// Built in the constructor and used only through the forwarding IMasterLockMethodContext
        /// members below.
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
        /// ロック名プロパティ
        /// </summary>
        public override String LockName
        {
            // Modify returns the same lock name, and Create does not override this property.
            get { return "ReceivedJournalPattern"; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="target">ターゲット</param>
        public EraseMethodContext(String methodCode, BEReceivedJournalPattern target)
            : base(methodCode, target)
        {
            m_MasterLockContext = new MasterLockContext(this, this.Comp.Comp);
        }

        /// <summary>
        /// コンストレイントリストプロパティ
        /// </summary>
        protected override IEnumerable<IBusinessConstraint> Constraints
        {
            // Unlike Create, this list includes begin-lock, exist and update checks against the
            // stored row, and input locks are checked in Erase mode. yield return builds each
            // constraint only when the sequence reaches it.
            get
            {
                // COMMON
                yield return new ExceptionConstraintNotNull();
                // The exist constraint is passed true together with error code 003, and the update
                // constraint uses code 004, the same codes Modify uses.
                yield return new ExceptionConstraintSpec();
                yield return new ConstraintBeginLock();
                yield return new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(this.EntityName));
                yield return new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(this.EntityName));
                yield return new ConstraintInputLockEntity(ConstraintCheckType.Erase);
            }
        }

        /// <summary>
        /// ビジネスメソッドプロパティ
        /// </summary>
        /// <returns>エンティティリザルト</returns>
        protected override BusinessEntityResult<BEReceivedJournalPattern> ExecuteBusinessMethod()
        {
            // Delete is not wrapped in a try block, so any exception it raises leaves this method
            // unchanged. Its return value is ignored, and the existing BusinessResult is returned.
            DAFactory.Instance.CreateDAReceivedJournalPattern().Delete(this.Target);
            return this.BusinessResult;
        }

        /// <summary>
        /// IDを取得
        /// </summary>
        /// <returns>ID</returns>
        protected override int GetTargetId()
        {
            // KeyId is what this context reports as the target id; Modify does the same.
            return this.Target.KeyId;
        }

        #region IMethodContext メンバ

        /// <summary>
        /// Retrieveメソッド
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新可能モードの場合True</param>
        /// <returns>成功場合True</returns>
        public override Boolean Retrieve(Int32 id, Boolean forUpdate)
        {
            // The condition carries only the one requested id.
            BEReceivedJournalPatternCondition condition = new BEReceivedJournalPatternCondition(new List<int> { id });

            // forUpdate is passed straight to the select. Only the first row is kept, and it goes
            // into Source while Target stays the entity the caller supplied.
            List<BEReceivedJournalPattern> list = DAFactory.Instance.CreateDAReceivedJournalPattern().Select(condition, forUpdate);
            if (list.Count > 0)
            {
                this.Source = list[0];
                return true;
            }
            else
            {
                // When no row matches the id, the method returns false and Source is left as it
                // was.
                return false;
            }
        }

        #endregion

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
