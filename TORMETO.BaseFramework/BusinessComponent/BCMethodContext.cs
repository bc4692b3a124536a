/*
 * Holds the state of one business-component method call: the target, the record read back as
 * Source, the condition, the method code, the constraint list and the exclusive-lock outcome. A
 * caller adds constraints and then calls a CheckConstraint overload. Each constraint receives this
 * context in Check and reports failure by writing an error into the single shared result, either
 * directly or through SetConstraintError. Checking stops at the first error, and any lock this
 * context took through Lock or LockAll is released at that point. The target id comes from
 * TargetId when it is nonzero, otherwise from the Target object. Lock outcomes are recorded by
 * SetLockResult, which Unlock later reads.
 */
using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// ビジネスコンポーネントの 1 回のメソッド呼び出しの状態 (対象、条件、制約、排他ロック、処理結果) を持ちます。
    /// </summary>
    public class BCMethodContext
    {
        #region フィールド

        /// <summary>
        /// The single result object shared with every constraint and returned by every check
        /// overload. Only the constructor assigns it, so errors set by any constraint accumulate in
        /// this same instance.
        /// </summary>
        private BusinessResult m_BusinessResult;
        /// <summary>
        /// Exposed by reference through Constraints, so callers add to this list directly, and the
        /// order in which they add items is the order of checking.
        /// </summary>
        private readonly List<IBusinessConstraint> m_Constraints = new List<IBusinessConstraint>();

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 新しい処理結果で作成します。
        /// </summary>
        public BCMethodContext()
            : this(new BusinessResult())
        {
        }

        /// <summary>
        /// 処理結果を指定して作成します。制約エラーはこの処理結果に設定します。
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCMethodContext(BusinessResult result)
        {
            // A null result is replaced here so that CheckConstraintsCore and SetConstraintError
            // can always dereference it.
            m_BusinessResult = result ?? new BusinessResult();
        }

        #endregion

        #region プロパティ

        /// <summary>処理結果を取得します。</summary>
        public BusinessResult BusinessResult
        {
            get { return m_BusinessResult; }
        }

        /// <summary>処理の対象を取得または設定します。</summary>
        public IBusinessEntityBase Target { get; set; }

        /// <summary>データベースから取得した対象 (変更前) を取得または設定します。</summary>
        public IBusinessEntityBase Source { get; set; }

        /// <summary>検索条件を取得または設定します。</summary>
        public IBusinessEntityBase Condition { get; set; }

        /// <summary>メソッドコード (クラスコード 5 桁 + メソッド番号 3 桁) を取得または設定します。</summary>
        public string MethodCode { get; set; }

        /// <summary>対象 ID を取得または設定します。</summary>
        public int TargetId { get; set; }

        /// <summary>チェックする制約を取得します。追加した順にチェックします。</summary>
        public List<IBusinessConstraint> Constraints
        {
            get { return m_Constraints; }
        }

        /// <summary>取得した排他レコードを取得または設定します。</summary>
        public BEExclusiveRecord ExclusiveRecord { get; set; }

        /// <summary>排他ロックの結果を取得または設定します。</summary>
        public BIExclusiveRecordResult LockResult { get; set; }

        /// <summary>呼び出し元がすでにロックしていたかどうかを取得または設定します。</summary>
        public bool IsRepeatedLock { get; set; }

        /// <summary>ロックできなかったときに、ロックしていたユーザー ID を取得または設定します。</summary>
        public string ExclusiveLockUser { get; set; }

        /// <summary>例外のときのエラーコード (メソッドコード + "900") を取得します。</summary>
        public string ExceptionErrorCode
        {
            // Example: MethodCode "12345001" gives "12345001900". If MethodCode is null, string
            // concatenation yields just "900".
            get { return MethodCode + "900"; }
        }

        /// <summary>エンティティの名前を取得します。</summary>
        public virtual string EntityName
        {
            get { return string.Empty; }
        }

        /// <summary>排他ロックの名前を取得します。</summary>
        public virtual string LockName
        {
            // Defaults to the runtime type name, so two different derived context types get
            // different lock names unless one overrides this.
            get { return GetType().Name; }
        }

        /// <summary>同期ロックの名前を取得します。</summary>
        protected virtual string SyncLockName
        {
            // Defaults to LockName, so the sync lock and the exclusive lock share a name unless
            // this is overridden.
            get { return LockName; }
        }

        #endregion

        #region 制約

        /// <summary>
        /// Constraints を追加した順にチェックし、最初にエラーになった制約で止めます。
        /// 戻り値はコンストラクタで渡した処理結果で、呼び出し元の型 (BusinessEntityResult&lt;T&gt; など) のまま受け取れるよう dynamic です。
        /// </summary>
        /// <returns>処理結果 (コンストラクタで渡したもの)</returns>
        public dynamic CheckConstraints()
        {
            // The dynamic return lets the caller assign the result straight to its own result
            // type. That conversion happens at run time and throws if the constructor's result is
            // not of that type.
            return CheckConstraints(m_Constraints);
        }

        /// <summary>
        /// 指定した制約を順にチェックし、最初にエラーになった制約で止めます。
        /// </summary>
        /// <param name="constraints">制約</param>
        /// <returns>処理結果 (コンストラクタで渡したもの)</returns>
        public dynamic CheckConstraints(IEnumerable<IBusinessConstraint> constraints)
        {
            return CheckConstraintsCore(constraints);
        }

        private BusinessResult CheckConstraintsCore(IEnumerable<IBusinessConstraint> constraints)
        {
            // An empty sequence runs no checks, returns the result unchanged and keeps any lock.
            foreach (IBusinessConstraint constraint in constraints)
            {
                // Constraints return nothing. They signal failure only by changing the shared
                // result's Status.
                constraint.Check(this);
                // Status is tested only after a constraint runs. If the result already had Error
                // status before the call, the first constraint still runs and then the loop stops.
                if (m_BusinessResult.Status == BusinessStatus.Error)
                {
                    // エラーで終わるメソッドは、この呼び出しで取ったロックを残さない (解除は成功したときだけ呼び出し側が行う)。
                    Unlock();
                    break;
                }
            }
            return m_BusinessResult;
        }

        /// <summary>
        /// 指定した制約を順にチェックし、処理結果を指定した型で返します。
        /// </summary>
        /// <typeparam name="TResult">処理結果の型</typeparam>
        /// <param name="constraints">制約</param>
        /// <returns>処理結果</returns>
        public TResult CheckConstraints<TResult>(IEnumerable<IBusinessConstraint> constraints)
            where TResult : BusinessResult
        {
            // This is a plain reference cast, so it throws InvalidCastException when the
            // constructor's result is not a TResult.
            return (TResult)CheckConstraintsCore(constraints);
        }

        /// <summary>
        /// Constraints を順にチェックし、処理結果 (BusinessEntityResult&lt;T&gt;) を返します。
        /// </summary>
        /// <typeparam name="T">処理結果のエンティティの型</typeparam>
        /// <returns>処理結果</returns>
        public BusinessEntityResult<T> CheckConstraints<T>()
        {
            // The cast succeeds only when the constructor received a BusinessEntityResult<T>. The
            // parameterless constructor's new BusinessResult is a plain BusinessResult, not a
            // BusinessEntityResult<T>.
            return (BusinessEntityResult<T>)CheckConstraintsCore(m_Constraints);
        }

        /// <summary>
        /// 1 つの制約をチェックします。
        /// </summary>
        /// <param name="constraint">制約</param>
        /// <returns>処理結果 (コンストラクタで渡したもの)</returns>
        public dynamic CheckConstraint(IBusinessConstraint constraint)
        {
            // Wrapping the single constraint in an array sends it through the same stop-on-error
            // and unlock path.
            return CheckConstraintsCore(new[] { constraint });
        }

        /// <summary>
        /// 1 つの制約をチェックし、処理結果を指定した型で返します。
        /// </summary>
        /// <typeparam name="TResult">処理結果の型</typeparam>
        /// <param name="constraint">制約</param>
        /// <returns>処理結果</returns>
        public TResult CheckConstraint<TResult>(IBusinessConstraint constraint)
            where TResult : BusinessResult
        {
            return (TResult)CheckConstraintsCore(new[] { constraint });
        }

        /// <summary>
        /// 制約エラーを設定します。エラーコードはメソッドコード + 制約コードです。
        /// </summary>
        /// <param name="code">制約コード</param>
        /// <param name="message">メッセージ</param>
        /// <returns>エラーを設定した処理結果（呼び出し側はメソッドの結果の型で受け取ります）</returns>
        public dynamic SetConstraintError(string code, string message)
        {
            // Example: MethodCode "12345001" with code "010" gives the error code "12345001010".
            m_BusinessResult.SetErrorInfo(MethodCode + code, message);
            // Unlock clears LockResult here. When a constraint calls this method, the loop's own
            // Unlock that follows therefore returns early instead of releasing the lock a second
            // time.
            Unlock();
            return m_BusinessResult;
        }

        /// <summary>
        /// 制約エラーを設定します。
        /// </summary>
        /// <param name="error">制約エラー</param>
        /// <returns>エラーを設定した処理結果（呼び出し側はメソッドの結果の型で受け取ります）</returns>
        public dynamic SetConstraintError(IBusinessConstraintError error)
        {
            return SetConstraintError(error.Code, error.Message);
        }

        #endregion

        #region 取得

        /// <summary>
        /// ID で対象を取得して Source に設定します。既定では何も取得しません。
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新のために取得する場合 true</param>
        /// <returns>取得できた場合 true</returns>
        public virtual bool Retrieve(int id, bool forUpdate)
        {
            // The base version fetches nothing and ignores both arguments. It reports success only
            // if Source was already set by someone else.
            return Source != null;
        }

        /// <summary>
        /// キーで対象を取得して Source に設定します。既定では何も取得しません。
        /// </summary>
        /// <param name="id">キー</param>
        /// <param name="forUpdate">更新のために取得する場合 true</param>
        /// <returns>取得できた場合 true</returns>
        public virtual bool Retrieve(string id, bool forUpdate)
        {
            return Source != null;
        }

        /// <summary>
        /// 対象を取得します (ConstraintExist が呼びます)。
        /// </summary>
        /// <param name="forUpdate">更新のために取得する場合 true</param>
        /// <returns>取得できた場合 true</returns>
        protected internal virtual bool RetrieveHelper(bool forUpdate)
        {
            // Going through GetTargetId means an override of either method changes how the lookup
            // id is resolved.
            return Retrieve(GetTargetId(), forUpdate);
        }

        /// <summary>
        /// 対象 ID を取得します。TargetId が 0 なら Target の Id を使います。
        /// </summary>
        /// <returns>対象 ID</returns>
        protected internal virtual int GetTargetId()
        {
            // A nonzero TargetId always wins. When there is no Target, TargetId is returned even
            // if it is 0.
            if (TargetId != 0 || Target == null)
            {
                return TargetId;
            }
            IEntityId entityId = Target as IEntityId;
            if (entityId != null)
            {
                return entityId.Id;
            }
            IMasterIntId masterId = Target as IMasterIntId;
            if (masterId != null)
            {
                return masterId.Id;
            }
            // Last resort: the first public property named exactly Id whose type is int. A Target
            // whose Id is a long, or which has no such property, yields 0.
            System.Reflection.PropertyInfo property = System.Array.Find(Target.GetType().GetProperties(), p => p.Name == "Id" && p.PropertyType == typeof(int));
            return property != null ? (int)property.GetValue(Target, null) : 0;
        }

        #endregion

        #region 排他ロック

        /// <summary>
        /// ロックする対象 ID を取得します。
        /// </summary>
        /// <returns>対象 ID</returns>
        protected internal virtual int GetLockTargetId()
        {
            // Override point for locking by a different id than the lookup uses. The base version
            // reuses GetTargetId.
            return GetTargetId();
        }

        /// <summary>
        /// ロックする対象の複合キーを取得します。既定では null (対象 ID でロック) です。
        /// </summary>
        /// <returns>複合キー</returns>
        protected internal virtual MultipleKey GetLockTargetKey()
        {
            return null;
        }

        /// <summary>
        /// 対象を排他ロックします。結果は LockResult、ExclusiveRecord、IsRepeatedLock、ExclusiveLockUser に設定します。
        /// </summary>
        /// <param name="targetMultipleKey">複合キー (null なら対象 ID)</param>
        /// <returns>ロックできた場合 true</returns>
        public virtual bool Lock(MultipleKey targetMultipleKey)
        {
            // GetLockTargetKey is not consulted here. Callers must pass the multiple key
            // themselves.
            BEExclusiveRecord record = new BEExclusiveRecord(LockName, GetLockTargetId());
            record.TargetMultipleKey = targetMultipleKey;
            return SetLockResult(BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(record));
        }

        /// <summary>
        /// LockName のすべての対象を排他ロックします。
        /// </summary>
        /// <returns>ロックできた場合 true</returns>
        public virtual bool LockAll()
        {
            BEExclusiveRecord record = new BEExclusiveRecord(LockName, 0);
            // Id 0 combined with BCExclusiveRecord.AllKey requests a lock over every target under
            // LockName.
            record.TargetMultipleKey = BCExclusiveRecord.AllKey;
            return SetLockResult(BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(record));
        }

        /// <summary>
        /// このコンテキストで取ったロックを解除します。繰り返しロック (呼び出し元がすでに持っていたロック) は解除しません。
        /// </summary>
        public virtual void Unlock()
        {
            // Returns without doing anything when no lock was attempted, the attempt failed, the
            // lock is a repeated one or there is no record. A second call also returns here,
            // because the first call cleared LockResult.
            if (LockResult == null || !LockResult.IsLocked || LockResult.IsRepeatedLock || LockResult.LockedRecord == null)
            {
                return;
            }
            BCCommonFactory.Instance.CreateBCExclusiveRecord().Unlock(LockResult.LockedRecord);
            // ExclusiveRecord and IsRepeatedLock keep their old values after this. Only LockResult
            // is cleared.
            LockResult = null;
        }

        /// <summary>
        /// 同期ロック (トランザクションの終わりまで持つロック) を取ります。
        /// </summary>
        public void SyncLock()
        {
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock(SyncLockName);
        }

        private bool SetLockResult(BIExclusiveRecordResult result)
        {
            // Stored even when the lock fails, so Unlock can see that IsLocked is false and return
            // early.
            LockResult = result;
            if (result.IsLocked)
            {
                ExclusiveRecord = result.LockedRecord;
                IsRepeatedLock = result.IsRepeatedLock;
            }
            else if (result.ExclusiveRecords.Count > 0)
            {
                // Only the first conflicting record's user is kept. If the list is empty,
                // ExclusiveLockUser keeps whatever value it had before.
                ExclusiveLockUser = result.ExclusiveRecords[0].UserId;
            }
            // Returns false for a result that is locked but has Error status. LockResult still
            // holds that lock in this case, so a later Unlock call will release it.
            return result.Status != BusinessStatus.Error && result.IsLocked;
        }

        #endregion
    }
}
