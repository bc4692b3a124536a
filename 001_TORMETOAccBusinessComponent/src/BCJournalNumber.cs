/*
 * Handles per-month numbering counter rows (BEJournalNumber) through create, modify, erase, find,
 * get and a number-advancing operation. Each operation builds a BCJournalNumberMethodContext,
 * registers constraints, checks them, and calls DAJournalNumber only when they pass. Locks are
 * taken by ConstraintBeginLock or by Get with forUpdate, and are released after a successful write
 * by context.Unlock or UnlockExclusiveRecord. ModifyNumber runs a fixed chain through
 * BCJournalNumberModifyNumberMethodContext: validate the condition, find the counter by department
 * and mode, re-read it with a lock, compute and store the number, update, then unlock. A
 * foreign-key violation on the department reference becomes constraint error 007, and other
 * reference-constraint violations are rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 月別自動付番カウンタのビジネスコンポーネントを提供します。
    /// </summary>
    [ExceptionContext(Info, ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext()]
    [OperationLogContext()]
    [SessionContext(SessionMode.None)]
    public class BCJournalNumber : ContextBoundObject, IBCJournalNumber, IBCJournalNumberInternal
    {
        #region 定数

        /// <summary>
        /// Info is the entity label returned as EntityName and placed into error messages. ErrCode
        /// prefixes every MethodException code, so ErrCode + "010" + ExpErrCode gives
        /// "BCJNU010900".
        /// </summary>
        internal const string Info = "月別自動付番カウンタ";
        internal const string ErrCode = "BCJNU";
        internal const string ExpErrCode = "900";

        /// <summary>
        /// Each public or internal operation assigns one of these to context.MethodCode before
        /// checking constraints.
        /// </summary>
        private const string MethodCode_Create = "BCJNU010";
        private const string MethodCode_Modify = "BCJNU020";
        private const string MethodCode_Erase = "BCJNU030";
        private const string MethodCode_Find = "BCJNU050";
        private const string MethodCode_Get = "BCJNU060";

        /// <summary>
        /// This alias gives ModifyNumber the exception code "BCJNU020" + "900" = "BCJNU020900",
        /// which is the same code Modify builds from ErrCode + "020" + ExpErrCode.
        /// </summary>
        private const string MethodCode_ModifyNumber = MethodCode_Modify;

        #endregion

        #region データベース制約用の定数クラス

        /// <summary>
        /// These names are compared with ReferenceConstraintException.Constraint in the catch
        /// blocks, and only FK_JournalNumber_BuId is matched there.
        /// </summary>
        internal static class DbConstraints
        {
            /// <summary>月別自動付番カウンタ PK制約名。</summary>
            public const string PK_JournalNumber = "PK_JournalNumber";
            /// <summary>月別自動付番カウンタ 一意制約名。</summary>
            public const string UK_JournalNumber_BuId = "UK_JournalNumber_BuId";
            /// <summary>月別自動付番カウンタ (部門) に対する外部キー制約名。</summary>
            public const string FK_JournalNumber_BuId = "FK_JournalNumber_BuId";
        }

        #endregion

        #region BCJournalNumberInternalの実装

        /// <summary>
        /// 月別自動付番カウンタの作成（内部用）
        /// 月別自動付番カウンタをデータベースに登録する場合は、このメソッドではなく
        /// BCJournalNumber.Createを使用します。
        /// </summary>
        /// <param name="beJournalNumber">登録する月別自動付番カウンタ。</param>
        /// <returns>月別自動付番カウンタのビジネスエンティティ。</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + "010" + ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<BEJournalNumber> IBCJournalNumberInternal.Create_Internal(BEJournalNumber beJournalNumber)
        {
            // The result object is handed to the context, and it is later replaced by the object
            // CheckConstraints returns, cast back to the generic result type.
            BusinessEntityResult<BEJournalNumber> result = new BusinessEntityResult<BEJournalNumber>();
            BCJournalNumberMethodContext context = new BCJournalNumberMethodContext(result);
            context.Target = beJournalNumber;
            context.MethodCode = MethodCode_Create;

            // The program id is read from the session caller id. When it is "AFB0" or "AutoReg",
            // the NotNull and Spec constraints are skipped entirely and the entity goes straight
            // to Insert.
            var callerId = CallContextAccessor.GetBPContext().Session.CallerId;
            var programId = CallerIdSettings.Parse(callerId)["ProgramId"];
            var IsBCComponentCall = (programId == "AFB0" || programId == "AutoReg");

            if (IsBCComponentCall == false)
            {
                context.Constraints.Add(new ExceptionConstraintNotNull());
                context.Constraints.Add(new ExceptionConstraintSpec());
                result = (BusinessEntityResult<BEJournalNumber>)context.CheckConstraints();
                if (result.Status == BusinessStatus.Error)
                {
                    return result;
                }
            }

            try
            {
                // The entity returned by Insert, not the argument, becomes result.Target.
                result.Target = DAFactory.Instance.CreateDAJournalNumber().Insert(beJournalNumber);
            }
            catch (ReferenceConstraintException ex)
            {
                // Only the department foreign key is translated, into code 007 with the
                // not-existing-master message for 部門. Any other constraint name rethrows the
                // original exception unchanged.
                IBusinessConstraintError error = null;
                switch (ex.Constraint)
                {
                    case DbConstraints.FK_JournalNumber_BuId: // (部門) に対する外部キー制約
                        error = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "部門"));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BEJournalNumber>)context.SetConstraintError(error);
            }

            return result;
        }

        /// <summary>
        /// 月別自動付番カウンタの修正（内部用）
        /// 月別自動付番カウンタをデータベースに登録する場合は、このメソッドではなく
        /// BCJournalNumber.Modifyを使用します。
        /// </summary>
        /// <param name="beJournalNumber">登録する月別自動付番カウンタ。</param>
        /// <returns>月別自動付番カウンタのビジネスエンティティ。</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "020" + ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupport(TransactionMode.RequiresNew)]
        BusinessEntityResult<BEJournalNumber> IBCJournalNumberInternal.Modify_Internal(BEJournalNumber beJournalNumber, bool beforeLocked)
        {
            // Unlike Create_Internal and Erase_Internal, this method runs under
            // TransactionMode.RequiresNew.
            BusinessEntityResult<BEJournalNumber> result = new BusinessEntityResult<BEJournalNumber>();
            BCJournalNumberMethodContext context = new BCJournalNumberMethodContext(result);
            context.Target = beJournalNumber;
            context.MethodCode = MethodCode_Modify;

            context.Constraints.Add(new ExceptionConstraintNotNull());
            context.Constraints.Add(new ExceptionConstraintSpec());
            // When beforeLocked is true, the caller already holds the lock and ConstraintLocked
            // verifies it, reporting code 023 otherwise. When it is false, ConstraintBeginLock
            // takes the lock here; Modify always passes false.
            if (beforeLocked)
            {
                context.Constraints.Add(new ConstraintLocked("023", ErrorMessageConstraint.GetLockedMessage(Info)));
            }
            else
            {
                context.Constraints.Add(new ConstraintBeginLock());
            }
            // The BuId check comes after the existence check because it reads methodContext.Source
            // and needs both Source and Target set.
            context.Constraints.Add(new ConstraintExist());
            context.Constraints.Add(new ConstraintUpdate());
            context.Constraints.Add(new ExceptionConstraintBuIdChanged());

            result = (BusinessEntityResult<BEJournalNumber>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            try
            {
                int count = 0;
                // The update count is received but not examined, and the entity returned by Update
                // becomes result.Target.
                result.Target = DAFactory.Instance.CreateDAJournalNumber().Update(beJournalNumber, out count);
            }
            catch (ReferenceConstraintException ex)
            {
                IBusinessConstraintError error = null;
                switch (ex.Constraint)
                {
                    case DbConstraints.FK_JournalNumber_BuId: // (部門) に対する外部キー制約
                        error = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "部門"));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BEJournalNumber>)context.SetConstraintError(error);
            }

            // This line is reached only when Update returns without throwing. The foreign-key
            // error path returns before it.
            context.Unlock();

            return result;
        }

        /// <summary>月別自動付番カウンタの抹消（内部用）</summary>
        /// <remarks>
        /// 月別自動付番カウンタをデータベースから削除する場合は、このメソッドではなく
        /// BCJournalNumber.Eraseを使用します。
        /// </remarks>
        /// <param name="beJournalNumber">抹消する月別自動付番カウンタ。</param>
        /// <returns>業務処理結果情報（排他情報付き）。
        ///          実行結果を表すステータスコード、
        ///          エラーの場合はエラーコードとエラーメッセージ、
        ///          対象データが排他中の場合はログインユーザ情報が格納されています。</returns>
        [MethodException(ExceptionVerbType.Erase, ErrCode = ErrCode + "030" + ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCJournalNumberInternal.Erase_Internal(BEJournalNumber beJournalNumber)
        {
            // The constraint outcome is kept in cr. On error, only the exclusive-lock holder is
            // copied onto result before it is returned.
            AccBusinessResult result = new AccBusinessResult();
            BCJournalNumberMethodContext context = new BCJournalNumberMethodContext(result);
            context.Target = beJournalNumber;
            context.MethodCode = MethodCode_Erase;

            context.Constraints.Add(new ExceptionConstraintNotNull());
            context.Constraints.Add(new ExceptionConstraintSpec());
            context.Constraints.Add(new ConstraintBeginLock());
            context.Constraints.Add(new ConstraintExist());
            context.Constraints.Add(new ConstraintUpdate());

            var cr = context.CheckConstraints();
            if (cr.Status == BusinessStatus.Error)
            {
                result.ExclusiveLockUser = context.ExclusiveLockUser;
                return result;
            }

            try
            {
                DAFactory.Instance.CreateDAJournalNumber().Delete(beJournalNumber);
            }
            catch (ReferenceConstraintException)
            {
                throw;
            }

            // The lock taken by ConstraintBeginLock is released only after Delete completes.
            context.Unlock();

            return result;
        }

        #endregion

        #region IBCJournalNumberの実装

        /// <summary>
        /// 月別自動付番カウンタの修正
        /// </summary>
        /// <param name="beJournalNumber">登録する月別自動付番カウンタ。</param>
        /// <returns>月別自動付番カウンタのビジネスエンティティ。</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "020" + ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupport(TransactionMode.RequiresNew)]
        public BusinessEntityResult<BEJournalNumber> Modify(BEJournalNumber beJournalNumber)
        {
            // Modify is routed through the factory-created internal interface with beforeLocked
            // false, so Modify_Internal acquires the lock itself.
            return BCFactory.Instance.CreateBCJournalNumberInternal().Modify_Internal(beJournalNumber, false);
        }

        /// <summary>
        /// 月別自動付番カウンタの検索
        /// </summary>
        /// <param name="beCondition">月別自動付番カウンタの検索条件。</param>
        /// <returns>月別自動付番カウンタのビジネスエンティティ。</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "050" + ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEJournalNumber>> Find(BEJournalNumberCondition beCondition)
        {
            BusinessEntityResult<List<BEJournalNumber>> result = new BusinessEntityResult<List<BEJournalNumber>>();
            // Find checks only the condition spec, with no lock and no existence check, and then
            // reads through the single-argument Select.
            var context = new BCJournalNumberMethodContext(result)
            {
                Condition = beCondition,
                MethodCode = MethodCode_Find,
                Constraints = { new ExceptionConstraintConditionSpec() }
            };
            result = (BusinessEntityResult<List<BEJournalNumber>>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            result.Target = DAFactory.Instance.CreateDAJournalNumber().Select(beCondition);
            return result;
        }

        /// <summary>
        /// 月別自動付番カウンタの取得
        /// </summary>
        /// <param name="id">月別自動付番カウンタを一意に識別するID。</param>
        /// <param name="forUpdate">更新用データとして取得する場合は、<b>true</b>を指定します。</param>
        /// <returns>月別自動付番カウンタのビジネスエンティティ。</returns>
        [MethodException(ExceptionVerbType.Get, ErrCode = ErrCode + "060" + ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupport(TransactionMode.RequiresNew)]
        public BusinessEntityWithLockResult<BEJournalNumber> Get(int id, bool forUpdate)
        {
            BusinessEntityWithLockResult<BEJournalNumber> result = new BusinessEntityWithLockResult<BEJournalNumber>();
            BCJournalNumberMethodContext context = new BCJournalNumberMethodContext(result);
            context.TargetId = id;
            context.MethodCode = MethodCode_Get;

            // The lock is requested only when forUpdate is true. ConstraintExist is always added,
            // constructed with false.
            if (forUpdate)
            {
                context.Constraints.Add(new ConstraintBeginLock());
            }
            context.Constraints.Add(new ConstraintExist(false));

            result = (BusinessEntityWithLockResult<BEJournalNumber>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Source is filled by the context's Retrieve override, which takes the first row for
            // the id. ExclusiveRecord is exposed so that RetrieveForUpdate can later release the
            // lock.
            result.Target = (BEJournalNumber)context.Source;
            result.ExclusiveRecord = context.ExclusiveRecord;
            return result;
        }

        /// <summary>
        /// 会計伝票番号の連番管理のための会計伝票番号の修正
        /// </summary>
        /// <param name="condition">会計伝票番号の連番管理情報更新条件。</param>
        /// <param name="journalNumberMode">更新対象カウンタを指定するモード。</param>
        /// <returns>更新される会計伝票番号。</returns>
        [TORMETO.BaseFramework.TransactionSupport(TransactionMode.RequiresNew)]
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ModifyNumber + ExpErrCode)]
        public BusinessIntResult ModifyNumber(BEJournalNumberModifyCondition condition, JournalNumberMode journalNumberMode)
        {
            BusinessIntResult result = new BusinessIntResult();
            // Both ValidateCondition and RetrieveForUpdate record their own errors on result, so
            // result is returned as-is when either one reports false.
            var context = new BCJournalNumberModifyNumberMethodContext(result) { MethodCode = MethodCode_Modify };
            if (context.ValidateCondition(condition) == false)
            {
                return result;
            }
            if (context.RetrieveForUpdate(condition, journalNumberMode) == false)
            {
                return result;
            }

            BEJournalNumber beJn = context.Target;

            // When ModifyingNextNumber is true, the number comes from GetNextNubmer(Month, mode)
            // on the locked row. Otherwise condition.Number is stored as given, so a caller
            // passing 120 sets the counter to 120.
            int number = condition.ModifyingNextNumber ?
                beJn.GetNextNubmer(condition.Month, journalNumberMode) :
                condition.Number;
            beJn.SetNumber(number, condition.Month, journalNumberMode);

            // The number is placed on the result before Update. On a department foreign-key error,
            // result is replaced by the object SetConstraintError returns.
            result.BusinessValue = number;

            try
            {
                int count = 0;
                DAFactory.Instance.CreateDAJournalNumber().Update(beJn, out count);
            }
            catch (ReferenceConstraintException ex)
            {
                IBusinessConstraintError error = null;
                switch (ex.Constraint)
                {
                    case DbConstraints.FK_JournalNumber_BuId: // (部門) に対する外部キー制約
                        error = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "部門"));
                        break;
                    default:
                        throw;
                }
                result = (BusinessIntResult)context.SetConstraintError(error);
                return result;
            }

            // The lock taken by Get in RetrieveForUpdate is released here. Its boolean result is
            // not checked; a failure is recorded on the context's result instead.
            context.UnlockExclusiveRecord();

            return result;
        }

        #endregion

        #region Private-Safeクラス

        /// <summary>
        /// 月別自動付番カウンタの「（部門コード）」が変更されていないことを検証します。
        /// </summary>
        internal sealed class ExceptionConstraintBuIdChanged : IBusinessConstraint
        {
            private const string ErrorMessage = "月別自動付番カウンタで設定されている [部門] を変更することはできません。";

            /// <summary>指定された月別自動付番カウンタの（部門コード）が変更されていないかどうかを検証します。</summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                // Source holds the stored row and Target holds the incoming one, and both are
                // dereferenced. A department change throws a warning-level TormetoBCException
                // rather than returning a constraint error.
                var original = methodContext.Source as BEJournalNumber;
                var current = methodContext.Target as BEJournalNumber;
                if (original.BuId != current.BuId)
                {
                    throw new TormetoBCException(ErrorMessage, System.Diagnostics.EventLogEntryType.Warning);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// This is the method context for counter operations. It supplies the entity label, the lock
    /// name "JournalNumber", and how a row is loaded by id.
    /// </summary>
    internal class BCJournalNumberMethodContext : BCMethodContext
    {
        public BCJournalNumberMethodContext() { }
        public BCJournalNumberMethodContext(BusinessResult result)
            : base(result)
        { }

        public override string EntityName
        {
            get { return BCJournalNumber.Info; }
        }

        public override string LockName
        {
            get { return "JournalNumber"; }
        }

        /// <summary>
        /// The method selects by Id, passing forUpdate through to the data access. It stores the
        /// first row in Source and returns true, or returns false when no row matches.
        /// </summary>
        public override bool Retrieve(int id, bool forUpdate)
        {
            var da = DAFactory.Instance.CreateDAJournalNumber();

            var beC = new BEJournalNumberCondition();
            beC.Id = id;
            var list = da.Select(beC, forUpdate);
            if (0 < list.Count)
            {
                Source = list[0];
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// This context adds the three ModifyNumber steps, plus typed views of the result, condition
    /// and target, and the lock record held between them.
    /// </summary>
    internal class BCJournalNumberModifyNumberMethodContext : BCJournalNumberMethodContext
    {
        #region Get/Set

        /// <summary>
        /// These members hide the base properties with typed casts. Because they use as, they
        /// return null when the base object is of another type.
        /// </summary>
        public new BusinessIntResult BusinessResult
        {
            get { return base.BusinessResult as BusinessIntResult; }
        }

        /// <summary>更新条件を取得／設定します。</summary>
        public new BEJournalNumberModifyCondition Condition
        {
            get { return base.Condition as BEJournalNumberModifyCondition; }
            set { base.Condition = value; }
        }

        /// <summary>対象データを取得／設定します。</summary>
        public new BEJournalNumber Target
        {
            get { return base.Target as BEJournalNumber; }
            set { base.Target = value; }
        }

        /// <summary>
        /// This is set by RetrieveForUpdate and cleared by a successful UnlockExclusiveRecord, so
        /// it is non-null only while this context holds the counter's lock.
        /// </summary>
        protected BEExclusiveRecord JournalNumberExclusiveRecord { get; set; }

        #endregion

        #region public method

        public BCJournalNumberModifyNumberMethodContext()
        { }

        public BCJournalNumberModifyNumberMethodContext(BusinessIntResult result)
            : base(result)
        { }

        /// <summary>更新条件の入力チェックを行います。</summary>
        /// <returns>入力不正の有無。</returns>
        public bool ValidateCondition(BEJournalNumberModifyCondition condition)
        {
            // The condition is stored before the constraints run so that the condition constraints
            // can read it through the context.
            this.Condition = condition;

            this.Constraints.Add(new ExceptionConstraintConditionNotNull());
            this.Constraints.Add(new ExceptionConstraintConditionSpec());
            if (this.CheckConstraints().Status == BusinessStatus.Error)
            {
                return false;
            }

            return true;
        }

        /// <summary>排他用データを取得を行います。</summary>
        /// <returns>排他の有無。</returns>
        public bool RetrieveForUpdate(BEJournalNumberModifyCondition condition, JournalNumberMode journalNumberMode)
        {
            // The counter is looked up by the condition's BuId and the numbering mode through a
            // new BCJournalNumber instance's Find.
            var beC = BEJournalNumberCondition.CreateCondition(condition.BuId, journalNumberMode);
            var retrieveResult = new BCJournalNumber().Find(beC);
            if (retrieveResult.Status == BusinessStatus.Error)
            {
                var errorCode = retrieveResult.ErrorCode;
                // The method takes three characters from index 8 of the error code, so the code
                // must be at least 11 characters long. For a code shaped like "BCJNU050900", this
                // yields "900".
                SetConstraintError(errorCode.Substring(8, 3), retrieveResult.ErrorMessage);
                this.BusinessResult.InnerResult = retrieveResult;
                return false;
            }

            // This requires Find to return at least one row, because only the first row is used.
            this.Target = retrieveResult.Target[0];

            // The row is read again by its Id with forUpdate true, so the lock is taken and the
            // returned row replaces the unlocked one from Find.
            var ur = new BCJournalNumber().Get(Target.Id, true);
            if (ur.Status == BusinessStatus.Error)
            {
                SetConstraintError(ur.ErrorCode.Substring(8, 3), ur.ErrorMessage);
                this.BusinessResult.InnerResult = ur;
                // On lock failure, BusinessValue still reports the number that would have been
                // used, computed from the unlocked row found by Find.
                BusinessResult.BusinessValue =
                    condition.ModifyingNextNumber ? Target.GetNextNubmer(condition.Month, journalNumberMode) : condition.Number;
                return false;
            }

            this.Target = ur.Target;
            // The exclusive record is kept so that UnlockExclusiveRecord can release this lock
            // after the update.
            this.JournalNumberExclusiveRecord = ur.ExclusiveRecord;

            return true;
        }

        public bool UnlockExclusiveRecord()
        {
            // With no record held, the method returns true without doing anything. After a
            // successful unlock the record is cleared, so a second call is a no-op; after a
            // failure the record is kept and false is returned.
            if (this.JournalNumberExclusiveRecord != null)
            {
                var result = BCCommonFactory.Instance.CreateBCExclusiveRecord().Unlock(this.JournalNumberExclusiveRecord);
                if (result.Status == BusinessStatus.Error)
                {
                    SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                    this.BusinessResult.InnerResult = result;
                    return false;
                }
                this.JournalNumberExclusiveRecord = null;
            }
            return true;
        }

        #endregion
    }
}
