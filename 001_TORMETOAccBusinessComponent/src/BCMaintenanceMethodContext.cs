/*
 * Holds the lookups a master-maintenance business method shares: the logged-on user, one
 * department and the company, each fetched through BCFactory on first request and kept on the
 * context. Each Retrieve method returns true at once if its property is already set. Otherwise it
 * queries, stores the result and returns true, or records a constraint error on the context and
 * returns false. Callers set the entity and lock names through the setters, and the overridden
 * properties read them back. The locking members hand record locks to the exclusive-record
 * component, and Unlock releases the single record held in LockResult.
 */
using System.Collections.Generic;

using TORMETO.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    #region BCMaintenanceMethodContext

    /// <summary>
    /// BCのメソッドコンテキストクラス(マスタメンテナンス用)
    /// </summary>
    internal class BCMaintenanceMethodContext : TORMETO.BaseFramework.BusinessComponent.BCMethodContext, ICurrentAreaUserMethodContext
    {
        // FORMAT_HIDDEN_BGN
        /// <summary>
        /// ログインユーザ情報
        /// </summary>
        public BECommonAreaUser AreaUser
        {
            get;
            set;
        }

        /// <summary>
        /// 指定部門情報
        /// </summary>
        public BEBu Bu
        {
            get;
            private set;
        }

        /// <summary>
        /// 会社情報
        /// </summary>
        public BEComp Comp
        {
            get;
            private set;
        }

        // FORMAT_HIDDEN_END

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCMaintenanceMethodContext()
        {
        }

        /// <summary>
        /// BusinessResult を指定してインスタンスを生成
        /// </summary>
        /// <param name="result">BusinessRusult</param>
        public BCMaintenanceMethodContext(BusinessResult result) : base(result)
        {
        }

        #endregion

        /// <summary>
        /// ログインユーザ情報を取得
        /// </summary>
        /// <returns>取得結果がエラーの場合は false</returns>
        public bool RetrieveAreaUser()
        {
            // 既に取得済みの場合
            if (this.AreaUser != null)
            {
                // A value already present, whether from an earlier call or the public setter,
                // skips the lookup entirely.
                return true;
            }

            // ユーザ情報取得オブジェクト
            IBCAreaUser bcAreaUser = BCFactory.Instance.CreateBCAreaUser();

            // 検索条件
            BEAreaUserCondition cond = new BEAreaUserCondition()
            {
                UserId = CallContextAccessor.GetBPContext().LogOnUserId
            };

            // ユーザ情報取得
            BusinessEntityResult<List<BEAreaUser>> result = bcAreaUser.Find(cond);

            // エラーがある場合はエラーを設定して返す
            if (result.Status == BusinessStatus.Error)
            {
                // The constraint error code is the three characters starting at index 8 of the
                // returned error code, so that code must be at least 11 characters long.
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                return false;
            }
            
            // ユーザ情報設定
            this.AreaUser = result.Target[0];

            return true;
        }

        /// <summary>
        /// 指定部門情報を取得
        /// </summary>
        /// <param name="buId">部門内部コード</param>
        /// <returns>取得結果がエラーの場合は false</returns>
        public bool RetrieveBu(int buId)
        {
            // 既に取得済みの場合
            if (this.Bu != null)
            {
                // The cached department is returned even if buId differs from the one used on the
                // first call.
                return true;
            }
            
            // 部門情報取得オブジェクト
            IBCBu bcBu = BCFactory.Instance.CreateBCBu();

            // 部門情報
            BusinessEntityResult<BEBu> result = bcBu.Get(buId, false);

            // エラーがある場合は NoData エラーメッセージを返す
            if (result.Status == BusinessStatus.Error)
            {
                // Unlike the user and company lookups, the returned error is not passed on; it is
                // replaced by a fixed "003" not-exists error for the department.
                this.SetConstraintError(new ConstraintReferenceTo("003", ErrorMessageConstraint.GetNotExistMessage1("部門")));
                return false;
            }

            // 部門情報設定
            this.Bu = result.Target;

            return true;
        }

        /// <summary>
        /// 会社情報を取得
        /// </summary>
        /// <returns>取得結果がエラーの場合は false</returns>
        public bool RetrieveComp()
        {
            // 既に取得済みの場合
            if (this.Comp != null)
            {
                return true;
            }

            // 会社情報取得オブジェクト
            IBCComp bcComp = BCFactory.Instance.CreateBCComp();

            // 会社情報
            BusinessEntityResult<BEComp> result = bcComp.Get(false);

            // エラーがある場合はそのまま返す
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                // The failing result is also attached as InnerResult, so the caller can see the
                // company lookup's own status.
                this.BusinessResult.InnerResult = result;
                return false;
            }

            // 会社情報設定
            this.Comp = result.Target;

            return true;
        }

        /// <summary>
        /// エンティティ名
        /// </summary>
        public override string EntityName
        {
            // An unset name reads as an empty string, so callers never receive null.
            get { return this.EntityNameCore == null ? string.Empty : this.EntityNameCore; }
        }

        /// <summary>
        /// エンティティ名
        /// </summary>
        private string EntityNameCore
        {
            get;
            set;
        }

        /// <summary>
        /// コア部分に値をセットする
        /// </summary>
        /// <param name="entityName">エンティティ名</param>
        public void SetEntityName(string entityName)
        {
            this.EntityNameCore = entityName;
        }

        /// <summary>
        /// ロック名
        /// </summary>
        public override string LockName
        {
            get { return this.LockNameCore == null ? string.Empty : this.LockNameCore; }
        }

        /// <summary>
        /// ロック名
        /// </summary>
        private string LockNameCore
        {
            get;
            set;
        }

        /// <summary>
        /// コア部分に値をセットする
        /// </summary>
        /// <param name="lockName">ロック名</param>
        public void SetLockName(string lockName)
        {
            this.LockNameCore = lockName;
        }

        /// <summary>
        /// すべての排他レコードの排他を実行する。
        /// </summary>
        /// <param name="lockTargetList">排他対象IDリスト</param>
        /// <returns>実行結果（ロックレコードの有無、再ロック判定）</returns>
        public BIExclusiveRecordResult BatchAllLocks(List<string> lockTargetList)
        {
            // The lock result is returned to the caller and is not stored in LockResult, so Unlock
            // on this context does not release these locks.
            return BCCommonFactory.Instance.CreateBCExclusiveRecord().BatchAllLocks_Internal(lockTargetList);
        }

        /// <summary>
        /// すべての排他レコードの排他を解除する。
        /// </summary>
        public override void Unlock()
        {
            // No lock result, or a failed one, means there is nothing to release.
            if (this.LockResult == null || this.LockResult.Status == BusinessStatus.Error)
            {
                return;
            }

            // ロック未取得、または再ロックの場合は何もしない
            if (!this.LockResult.IsLocked || this.LockResult.IsRepeatedLock)
            {
                return;
            }

            // 排他解除
            var exclrel = new BEExclusiveRecord();
            // Only the Id is copied, so the release is keyed on the locked record's Id alone.
            exclrel.Id = this.LockResult.LockedRecord.Id;
            BCCommonFactory.Instance.CreateBCExclusiveRecord().Unlock(exclrel);
        }

        /// <summary>
        /// ロックを解除する
        /// </summary>
        /// <param name="lockedRecords">解除すべきロック対象</param>
        public void BatchUnlock(List<BEExclusiveRecord> lockedRecords)
        {
            // Each record is released separately through a new exclusive-record component
            // instance.
            lockedRecords.ForEach(locked => BCCommonFactory.Instance.CreateBCExclusiveRecord().Unlock(locked));
        }
    }
    #endregion
}
