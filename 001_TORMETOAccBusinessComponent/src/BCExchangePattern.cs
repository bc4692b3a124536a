/*
 * Implements the business rules for creating, modifying, code-changing, erasing, finding and
 * counting exchange conversion patterns (為替換算パターン), plus an annual update that re-inserts a
 * supplied set of patterns. Each pattern carries debit and credit kmk and hojo IDs, a bu ID and a
 * list of entries. Most public operations follow one shape: build a result and a
 * BCExchangePatternMethodContext around it, set Target or Condition and a method code, add
 * IBusinessConstraint checks in a fixed order, return early if checking reports an error, then
 * call DAExchangePattern. Database unique-key and foreign-key violations are caught and
 * translated, through the names in DbConstraints, into ConstraintUnique or ConstraintReferenceTo
 * errors, and unmatched violations are rethrown. Methods that add ConstraintBeginLock call Unlock
 * after the write, and successful writes set the @Code and @Name values used by the operation-log
 * template in their attribute.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 為替換算パターン(ビジネスコンポーネント)
    /// </summary>
    [TORMETO.BaseFramework.OperationLogContext()]
    [TORMETO.BaseFramework.LoggingContext()]
    [TORMETO.BaseFramework.SessionContext(TORMETO.BaseFramework.SessionMode.Connection)]
    [TORMETO.BaseFramework.ExceptionContext("為替換算パターン", "BCEXP", TORMETO.BaseFramework.ServerLayerType.BusinessComponent)]
    public class BCExchangePattern : System.ContextBoundObject, IBCExchangePatternInternal, IBCExchangePattern
	{
		#region 内部用定数
		/// <summary>エラーコード見出し・インスタンス化不可能</summary>
		internal const string ErrCode = "BCEXP";
		/// <summary>予期せぬエラーコード</summary>
		internal const string ExpErrCode = "900";
		/// <summary>メソッドコード</summary>
		private const string MethodCode_Create = "BCEXP010";
        /// <summary>
        /// Each method code is ErrCode followed by the same three digits used in that method's
        /// MethodException ErrCode; for example Modify sets BCEXP020, and its unexpected-error code
        /// is BCEXP + 020 + 900 = BCEXP020900.
        /// </summary>
        private const string MethodCode_Modify = "BCEXP020";
        private const string MethodCode_Erase = "BCEXP030";
        private const string MethodCode_ChangeCode = "BCEXP040";
        private const string MethodCode_Find = "BCEXP050";
        private const string MethodCode_Get = "BCEXP060";
        private const string MethodCode_GetCount = "BCEXP070";
        private const string MethodCode_ModifyEntry = "BCEXP510";
        private const string MethodCode_ContainsMaster = "BCEXP914";
        private const string MethodCode_UpdateAnnual = "BCEXP951";
		#endregion

        #region インスタンス化で使用される情報
		/// <summary>登録情報</summary>
		internal const string Info = "為替換算パターン";
		#endregion

		#region Createメソッド
		/// <summary>
		/// 為替換算パターンを作成します。
		/// </summary>
		/// <param name="beExchangePattern">為替換算パターン情報</param>
		/// <returns>使用された為替換算パターン情報、エラーメッセージ</returns>
		[MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + "010" + ExpErrCode)]
        [OperationLogEntry(OperationLogType.Create, "為替換算パターン[@Code @Name]を作成")]
		[TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEExchangePattern> Create(BEExchangePattern beExchangePattern)
		{
			// res is handed to the context. CheckConstraints and SetConstraintError return a
			// result that this method casts back to its own type and assigns to res, so later
			// steps work with that returned instance, not necessarily the one created here.
			BusinessEntityResult<BEExchangePattern> res = new BusinessEntityResult<BEExchangePattern>();
            BCExchangePatternMethodContext methodContext = new BCExchangePatternMethodContext(res);

            // メソッドコンテクストに作成対象を設定
            methodContext.Target = beExchangePattern;
            // メソッドコンテクストにメソッドコードを設定
            methodContext.MethodCode = MethodCode_Create;

            #region エリアユーザー情報のキャッシュ
            // 作成されたエリアユーザーを反映する
            BusinessIntResult cacheRes = BCFactory.Instance.CreateBCAreaUser().SyncCache();
            // The area-user cache is synchronised before any constraint runs. If that fails,
            // nothing is validated or written, and the error is copied into this method's result
            // with the cache result kept as InnerResult.
            if (cacheRes.Status == BusinessStatus.Error)
            {
                // Substring(8) drops the first eight characters of the inner error code, the
                // length of a prefix such as BCEXP010 (heading plus method digits), so only the
                // trailing detail code is re-reported under this method.
                res.SetErrorInfo(cacheRes.ErrorCode.Substring(8), cacheRes.ErrorMessage);
                res.InnerResult = cacheRes;
                return res;
            }
            #endregion

            #region 拘束条件の追加及び検証
            // NotNull(必須)拘束を追加
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            // Spec(形式)拘束を追加
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // 必須指定拘束を追加
            methodContext.Constraints.Add(new ConstraintNecessaryToSpecifyBu());
            // Both the debit and the credit kmk ID must be non-zero; this is checked before the
            // hojo checks that look up the same kmk IDs.
            methodContext.Constraints.Add(new ConstraintNecessaryToSpecifyKmk());
            // 指定勘定科目に補助科目が関連付けられている拘束を追加
            methodContext.Constraints.Add(new ConstraintExistKmkHasHojo());
            // 為替換算パターン内容の存在貸借チェックを追加
            methodContext.Constraints.Add(new ExceptionConstraintNoExchangePatternEntry());
            // 為替換算パターン内容の必須指定拘束を追加
            methodContext.Constraints.Add(new ConstraintNecessaryToSpecifyEntryKmk());
            // 為替換算パターン内容の指定勘定科目に補助科目が関連付けられている拘束を追加
            methodContext.Constraints.Add(new ConstraintExistEntryKmkHasHojo());
            // 入力ロック排他制約
            methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));
            // 勘定科目と補助科目の組み合わせが存在する拘束を追加
            methodContext.Constraints.Add(new ConstraintExistHojoCombination());
            // 拘束条件の検証
            res = (BusinessEntityResult<BEExchangePattern>)methodContext.CheckConstraints();
            // Any constraint error ends the call here, before InsertWrapper, so no row is written
            // for a pattern that failed a check.
            if (res.Status == BusinessStatus.Error) { return res; }
            #endregion

            #region データの作成
            // データの作成
            try
            {
                // The created pattern is read from res.Target as InsertWrapper returns it.
                res.Target = DAFactory.Instance.CreateDAExchangePattern().InsertWrapper(beExchangePattern);
            }
            catch (DuplicateKeyConstraintException exc)
            {
                // Unique-key violations from the database are converted into ordinary constraint
                // errors, chosen by the name of the violated constraint.
                ConstraintUnique constraintInfo = null;

                switch (exc.Constraint)
                {
                    // A Code that already exists maps to detail code 001, with a message naming
                    // this pattern.
                    case DbConstraints.UK_ExchangePattern_Code:
                        constraintInfo = new ConstraintUnique(
                            "001",
                            ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beExchangePattern)
                        );
                        break;
                    // The entry unique key maps to detail code 010, with a message that names
                    // 為替換算パターン内容 rather than this pattern's code.
                    case DbConstraints.UK_ExchangePatternEntry_ExchangePatternId_KmkId_HojoId:
                        constraintInfo = new ConstraintUnique(
                            "010",
                            ErrorMessageConstraint.GetUniqueIdMessage2("為替換算パターン内容")
                        );
                        break;
                    default:
                        // Any other unique-key violation is rethrown with throw;, which keeps the
                        // original exception and its stack trace.
                        throw;
                }
                return (BusinessEntityResult<BEExchangePattern>)methodContext.SetConstraintError(constraintInfo);
            }
            catch (ReferenceConstraintException exc)
            {
                // Foreign-key violations are mapped by GetConstraintReferenceTo3, which names the
                // missing master (部門, 勘定科目 or 補助科目) in a message about this pattern and returns
                // null for constraint names it does not handle.
                var constraintInfo = GetConstraintReferenceTo3(exc.Constraint, beExchangePattern);
                if (constraintInfo == null)
                {
                    // A null mapping means an unhandled foreign key, so the exception is rethrown
                    // instead of being reported as a constraint error.
                    throw;
                }
                else
                {
                    return (BusinessEntityResult<BEExchangePattern>)methodContext.SetConstraintError(constraintInfo);
                }
            }
            #endregion

            #region オペレーションログ用情報の追加
            // These values fill the @Code and @Name placeholders of this method's
            // OperationLogEntry template. They are set only after a successful insert, because
            // every failure path above has already returned or thrown.
            BPContext bpContext = CallContextAccessor.GetBPContext();
            bpContext.SetOpLogSummary("@Code", beExchangePattern.Code);
            bpContext.SetOpLogSummary("@Name", beExchangePattern.Name);
            #endregion

            return res;
		}
		#endregion

		#region Modifyメソッド
		/// <summary>
		/// 為替換算パターンを変更します。
		/// </summary>
		/// <param name="beExchangePattern">為替換算パターン情報</param>
		/// <returns>使用された為替換算パターン情報、エラーメッセージ</returns>
		[MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "020" + ExpErrCode)]
        [OperationLogEntry(OperationLogType.Modify, "為替換算パターン[@Code @Name]を修正")]
		[TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEExchangePattern> Modify(BEExchangePattern beExchangePattern)
		{
			// Modify follows Create's flow, but adds lock, existence and conflict checks and
			// ExceptionConstraintCode, and it calls Unlock after the update.
			BusinessEntityResult<BEExchangePattern> res = new BusinessEntityResult<BEExchangePattern>();
            BCExchangePatternMethodContext methodContext = new BCExchangePatternMethodContext(res);

            // メソッドコンテクストに作成対象を設定
            methodContext.Target = beExchangePattern;
            // メソッドコンテクストにメソッドコードを設定
            methodContext.MethodCode = MethodCode_Modify;

            #region エリアユーザー情報のキャッシュ
            // 作成されたエリアユーザーを反映する
            BusinessIntResult cacheRes = BCFactory.Instance.CreateBCAreaUser().SyncCache();
            // As in Create, a failed cache sync returns before any constraint, including the lock
            // constraint, is added or checked.
            if (cacheRes.Status == BusinessStatus.Error)
            {
                res.SetErrorInfo(cacheRes.ErrorCode.Substring(8), cacheRes.ErrorMessage);
                res.InnerResult = cacheRes;
                return res;
            }
            #endregion

            #region 拘束条件の追加及び検証
            // NotNull(必須)拘束を追加
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            // Spec(形式)拘束を追加
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // ロック開始拘束を追加
            methodContext.Constraints.Add(new ConstraintBeginLock());
            // 存在拘束を追加
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beExchangePattern)));
            // 競合拘束を追加
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beExchangePattern)));
            // コード変更不可拘束を追加
            methodContext.Constraints.Add(new ExceptionConstraintCode());
            // 必須指定拘束を追加
            methodContext.Constraints.Add(new ConstraintNecessaryToSpecifyBu());
            methodContext.Constraints.Add(new ConstraintNecessaryToSpecifyKmk());
            // 指定勘定科目に補助科目が関連付けられている拘束を追加
            methodContext.Constraints.Add(new ConstraintExistKmkHasHojo());
            // 為替換算パターン内容の存在貸借チェックを追加
            methodContext.Constraints.Add(new ExceptionConstraintNoExchangePatternEntry());
            // 為替換算パターン内容の必須指定拘束を追加
            methodContext.Constraints.Add(new ConstraintNecessaryToSpecifyEntryKmk());
            // 為替換算パターン内容の指定勘定科目に補助科目が関連付けられている拘束を追加
            methodContext.Constraints.Add(new ConstraintExistEntryKmkHasHojo());
            // 入力ロック排他制約
            methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));
            // 勘定科目と補助科目の組み合わせが存在する拘束を追加
            methodContext.Constraints.Add(new ConstraintExistHojoCombination());
            // 拘束条件の検証
            res = (BusinessEntityResult<BEExchangePattern>)methodContext.CheckConstraints();
            // ConstraintBeginLock is added ahead of ConstraintExist and ConstraintUpdate. Unlock
            // below is reached only when every check and the update have succeeded.
            if (res.Status == BusinessStatus.Error) { return res; }
            #endregion

            #region データの修正
            // データの修正
            try
            {
                // The update count is received through the out parameter and is not inspected.
                // res.Target is UpdateWrapper's return value.
                int updCount = 0;
                res.Target = DAFactory.Instance.CreateDAExchangePattern().UpdateWrapper(beExchangePattern, out updCount);
            }
            catch (DuplicateKeyConstraintException exc)
            {
                ConstraintUnique constraintInfo = null;

                switch (exc.Constraint)
                {
                    // Only the entry unique key is mapped here. A UK_ExchangePattern_Code
                    // violation falls to the default branch and is rethrown.
                    case DbConstraints.UK_ExchangePatternEntry_ExchangePatternId_KmkId_HojoId:
                        constraintInfo = new ConstraintUnique(
                            "010",
                            ErrorMessageConstraint.GetUniqueIdMessage2("為替換算パターン内容")
                        );
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BEExchangePattern>)methodContext.SetConstraintError(constraintInfo);
            }
            catch (ReferenceConstraintException exc)
            {
                // Foreign-key handling is the same as in Create, with the message naming this
                // pattern.
                var constraintInfo = GetConstraintReferenceTo3(exc.Constraint, beExchangePattern);
                if (constraintInfo == null)
                {
                    throw;
                }
                else
                {
                    return (BusinessEntityResult<BEExchangePattern>)methodContext.SetConstraintError(constraintInfo);
                }
            }
            #endregion

            #region ロック解除
            // Unlock is reached only after the constraint checks and the update have both
            // succeeded.
            methodContext.Unlock();
            #endregion

            #region オペレーションログ用情報の追加
            // The log records the values the caller submitted, so @Name is the name after the
            // change.
            BPContext bpContext = CallContextAccessor.GetBPContext();
            bpContext.SetOpLogSummary("@Code", beExchangePattern.Code);
            bpContext.SetOpLogSummary("@Name", beExchangePattern.Name);
            #endregion

            return res;
		}
		#endregion

		#region Eraseメソッド
		/// <summary>
		/// 為替換算パターンを削除します。
		/// </summary>
		/// <param name="beExchangePattern">為替換算パターン情報</param>
		/// <returns>エラーメッセージ</returns>
		[MethodException(ExceptionVerbType.Erase, ErrCode = ErrCode + "030" + ExpErrCode)]
        [OperationLogEntry(OperationLogType.Erase, "為替換算パターン[@Code @Name]を削除")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult Erase(BEExchangePattern beExchangePattern)
        {
            // Erase returns only status and errors, so it uses a plain BusinessResult, and
            // CheckConstraints' result is assigned without a cast.
            BusinessResult res = new BusinessResult();
            BCExchangePatternMethodContext methodContext = new BCExchangePatternMethodContext(res);

            // メソッドコンテクストに作成対象を設定
            methodContext.Target = beExchangePattern;
            // メソッドコンテクストにメソッドコードを設定
            methodContext.MethodCode = MethodCode_Erase;

            #region エリアユーザー情報のキャッシュ
            // 作成されたエリアユーザーを反映する
            BusinessIntResult cacheRes = BCFactory.Instance.CreateBCAreaUser().SyncCache();
            // A failed cache sync returns before any lock or deletion, with the same error-code
            // trimming as Create.
            if (cacheRes.Status == BusinessStatus.Error)
            {
                res.SetErrorInfo(cacheRes.ErrorCode.Substring(8), cacheRes.ErrorMessage);
                res.InnerResult = cacheRes;
                return res;
            }
            #endregion

            #region 拘束条件の追加及び検証
            // NotNull(必須)拘束を追加
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            // Spec(形式)拘束を追加
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // ロック開始拘束を追加
            methodContext.Constraints.Add(new ConstraintBeginLock());
            // 存在拘束を追加
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beExchangePattern)));
            // 競合拘束を追加
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beExchangePattern)));
            // 入力ロック排他制約
            methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Erase));
            // 拘束条件の検証
            res = methodContext.CheckConstraints();
            // Erase checks lock, existence, conflict and the input lock in Erase mode, and none of
            // the kmk, hojo, bu or entry checks.
            if (res.Status == BusinessStatus.Error) { return res; }
            #endregion

            #region データの削除
            // データの削除
            DAFactory.Instance.CreateDAExchangePattern().DeleteWrapper(beExchangePattern);
            #endregion

            #region ロック解除
            // Unlock follows DeleteWrapper. The delete call has no catch, so any exception it
            // raises leaves this method before this point.
            methodContext.Unlock();
            #endregion

            #region オペレーションログ用情報の追加
            // Code and Name for the log are read from methodContext.Source, the record the context
            // holds after the constraint checks, not from the argument passed in.
            BEExchangePattern origin = methodContext.Source as BEExchangePattern;
            BPContext bpContext = CallContextAccessor.GetBPContext();
            bpContext.SetOpLogSummary("@Code", origin.Code);
            bpContext.SetOpLogSummary("@Name", origin.Name);
            #endregion

            return res;
        }
		#endregion

        #region Changeコードメソッド
        /// <summary>
        /// 為替換算パターンのコード変更を行います。
        /// </summary>
        /// <param name="beExchangePattern">為替換算パターン情報</param>
        /// <returns>使用された為替換算パターン情報、エラーメッセージ</returns>
		[MethodException(ExceptionVerbType.ChangeCode, ErrCode = ErrCode + "040" + ExpErrCode)]
        [OperationLogEntry(OperationLogType.ChangeCode, "為替換算パターン[@OldCode @OldName]を[@Code]にコード変更")]
		[TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEExchangePattern> ChangeCode(BEExchangePattern beExchangePattern)
        {
            // ChangeCode does no area-user cache sync and none of the kmk, hojo, bu or entry
            // checks. It validates nulls, format, lock, existence and conflict, then calls the
            // data layer's ChangeCode.
            BusinessEntityResult<BEExchangePattern> res = new BusinessEntityResult<BEExchangePattern>();
            BCExchangePatternMethodContext methodContext = new BCExchangePatternMethodContext(res);

            // メソッドコンテクストに作成対象を設定
            methodContext.Target = beExchangePattern;
            // メソッドコンテクストにメソッドコードを設定
            methodContext.MethodCode = MethodCode_ChangeCode;

            #region 拘束条件の追加及び検証
            // NotNull(必須)拘束を追加
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            // Spec(形式)拘束を追加
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // ロック開始拘束を追加
            methodContext.Constraints.Add(new ConstraintBeginLock());
            // 存在拘束を追加
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beExchangePattern)));
            // 競合拘束を追加
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beExchangePattern)));
            // 拘束条件の検証
            res = (BusinessEntityResult<BEExchangePattern>)methodContext.CheckConstraints();
            // On a constraint error the method returns before the data layer is called and before
            // Unlock.
            if (res.Status == BusinessStatus.Error) { return res; }
            #endregion

            #region データの修正
            // データの修正
            try
            {
                int updCount = 0;
                // The data layer's ChangeCode receives the whole entity, and its return value
                // becomes res.Target.
                res.Target = DAFactory.Instance.CreateDAExchangePattern().ChangeCode(beExchangePattern, out updCount);
            }
            catch (DuplicateKeyConstraintException exc)
            {
                ConstraintUnique constraintInfo = null;

                // Only a Code collision is translated, to detail code 001. There is no
                // ReferenceConstraintException handler here, so foreign-key exceptions propagate
                // unchanged.
                switch (exc.Constraint)
                {
                    case DbConstraints.UK_ExchangePattern_Code:
                        constraintInfo = new ConstraintUnique(
                            "001",
                            ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beExchangePattern)
                            );
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BEExchangePattern>)methodContext.SetConstraintError(constraintInfo);
            }
            #endregion

            #region ロック解除
            // Unlock runs only after the code change succeeded.
            methodContext.Unlock();
            #endregion

            #region オペレーションログ用情報の追加
            // @OldCode and @OldName come from Source, the record as held before the change, and
            // @Code comes from the argument. Together they fill the template [@OldCode
            // @OldName]を[@Code]にコード変更.
            BEExchangePattern origin = methodContext.Source as BEExchangePattern;
            BPContext bpContext = CallContextAccessor.GetBPContext();
            bpContext.SetOpLogSummary("@OldCode", origin.Code);
            bpContext.SetOpLogSummary("@OldName", origin.Name);
            bpContext.SetOpLogSummary("@Code", beExchangePattern.Code);
            #endregion

            return res;
        }
        #endregion

        #region Findメソッド
        /// <summary>
        /// 指定された条件で為替換算パターンを取得します。
        /// </summary>
        /// <param name="beCondition">条件値</param>
        /// <returns>為替換算パターンエンティティのコレクション、エラーメッセージ</returns>
		[MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "050" + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEExchangePattern>> Find(BEExchangePatternCondition beCondition)
        {
            // Find validates the condition format, reads the rows, syncs the cache, retrieves
            // master locks and then checks input locks on the rows read, in that order.
            BusinessEntityResult<List<BEExchangePattern>> res = new BusinessEntityResult<List<BEExchangePattern>>();
            BCExchangePatternMethodContext methodContext = new BCExchangePatternMethodContext(res);

            // メソッドコンテクストに作成対象を設定
            methodContext.Condition = beCondition;
            // メソッドコンテクストにメソッドコードを設定
            methodContext.MethodCode = MethodCode_Find;

            #region 拘束条件の追加及び検証
            // ExceptionConstraintConditionSpec is the only check. UpdateAnnual_Internal calls
            // Find(null) to read every pattern and treats an error from it as a failure.
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            res = (BusinessEntityResult<List<BEExchangePattern>>)methodContext.CheckConstraints();
            if (res.Status == BusinessStatus.Error) { return res; }
            #endregion

            #region データの取得
            // データの取得：入力ロック排他が発生するためBCキャッシュを後で取得
            res.Target = DAFactory.Instance.CreateDAExchangePattern().SelectWrapper(beCondition);
            #endregion

            #region エリアユーザー情報のキャッシュ
            // 取得したエリアユーザーを反映する
            BusinessIntResult cacheRes = BCFactory.Instance.CreateBCAreaUser().SyncCache();
            // A cache failure here returns res with Target already filled by SelectWrapper,
            // together with the copied error information.
            if (cacheRes.Status == BusinessStatus.Error)
            {
                res.SetErrorInfo(cacheRes.ErrorCode.Substring(8), cacheRes.ErrorMessage);
                res.InnerResult = cacheRes;
                return res;
            }
            #endregion

            #region マスタロック情報の取得
            // If master locks cannot be retrieved, res is returned as it stands, holding the
            // selected rows without the master-lock check applied.
            bool isSucceed = methodContext.RetrieveMasterLocks();
            if (!isSucceed) { return res; }
            #endregion

            #region マスタの入力ロックチェック
            // The whole list from SelectWrapper is passed to CheckMasterLock on the context.
            methodContext.CheckMasterLock(res.Target);
            #endregion

            return res;
        }
        #endregion

        #region Getメソッド
        /// <summary>
        /// 指定された為替換算パターンを取得します。
        /// </summary>
        /// <param name="id">為替換算パターンID</param>
        /// <param name="forUpdate">更新のために取得する場合、trueを指定してください。</param>
        /// <returns>為替換算パターンエンティティ、排他レコード情報、エラーメッセージ</returns>
		[MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + "060" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEExchangePattern> Get(int id, bool forUpdate)
		{
            // Get reads one pattern by ID, optionally with a lock request, and returns it together
            // with the context's exclusive-record information.
            BusinessEntityWithLockResult<BEExchangePattern> res = new BusinessEntityWithLockResult<BEExchangePattern>();
            BCExchangePatternMethodContext methodContext = new BCExchangePatternMethodContext(res);

            // メソッドコンテクストに作成対象を設定
            methodContext.TargetId = id;
            // メソッドコンテクストにメソッドコードを設定
            methodContext.MethodCode = MethodCode_Get;

            #region 拘束条件の追加及び検証
            // With forUpdate true, ConstraintBeginLock is added ahead of the existence check. With
            // false, only existence is checked.
            if (forUpdate)
            {
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }
            // 存在拘束を追加　メソッドコードを設定
            methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));
            // ConstraintExist is built with false here, where Modify, Erase and ChangeCode pass
            // true. The message names only the entity type, because no pattern object exists in
            // this method.
            res = (BusinessEntityWithLockResult<BEExchangePattern>)methodContext.CheckConstraints();
            if (res.Status == BusinessStatus.Error) { return res; }
            #endregion

            #region データの取得
            // After the existence check succeeds, the pattern is taken from methodContext.Source;
            // this method issues no further read of its own.
            BEExchangePattern result = (BEExchangePattern)methodContext.Source;
            #endregion

            #region エリアユーザー情報のキャッシュ
            // 作成されたエリアユーザーを反映する
            BusinessIntResult cacheRes = BCFactory.Instance.CreateBCAreaUser().SyncCache();
            // The cache is synced after the record is loaded. A failure returns before res.Target
            // is set.
            if (cacheRes.Status == BusinessStatus.Error)
            {
                res.SetErrorInfo(cacheRes.ErrorCode.Substring(8), cacheRes.ErrorMessage);
                res.InnerResult = cacheRes;
                return res;
            }
            #endregion

            #region マスタロック情報の取得
            // A failure to retrieve master locks returns res without Target or ExclusiveRecord.
            bool isSucceed = methodContext.RetrieveMasterLocks();
            if (!isSucceed) { return res; }
            #endregion

            #region マスタの入力ロックチェック
            // Here the single pattern is passed to CheckMasterLockHelper, whereas Find passes its
            // whole list to CheckMasterLock.
            methodContext.CheckMasterLockHelper(result);
            #endregion

            // Sourceの内容をセットする
            res.Target = result;
            // ExclusiveRecord is copied from the context after the checks, including any lock
            // requested through ConstraintBeginLock when forUpdate was true.
            res.ExclusiveRecord = methodContext.ExclusiveRecord;

            return res;            
        }
        #endregion

        #region GetCountメソッド
        /// <summary>
        /// 為替換算パターンの件数を取得します。
        /// </summary>
        /// <param name="beCondition">条件値</param>
        /// <returns>為替換算パターンエンティティ、エラーメッセージ</returns>
          [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "070" + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessIntResult GetCount(BEExchangePatternCondition beCondition)
        {
            BusinessIntResult res = new BusinessIntResult();
            // Only base members (Condition, MethodCode, Constraints, CheckConstraints) are used
            // here, so the variable is typed as BCMethodContext.
            BCMethodContext methodContext = new BCExchangePatternMethodContext(res);

            // メソッドコンテクストに作成対象を設定
            methodContext.Condition = beCondition;
            // メソッドコンテクストにメソッドコードを設定
            methodContext.MethodCode = MethodCode_GetCount;

            #region 拘束条件の追加及び検証
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            // CheckConstraints' result is cast back to BusinessIntResult. On error, the count is
            // never queried.
            res = (BusinessIntResult)methodContext.CheckConstraints();
            if (res.Status == BusinessStatus.Error) { return res; }
            #endregion

            DAExchangePattern daExchangePattern = DAFactory.Instance.CreateDAExchangePattern();
            // SelectCount's value is returned as BusinessValue. Unlike Find, no cache sync or
            // master-lock check is done.
            res.BusinessValue = daExchangePattern.SelectCount(beCondition);

            return res;
        }
        #endregion

        #region ModifyEntryメソッド
        /// <summary>
        /// リスト項目の一括更新のみで使用。
        /// 内部利用専用メソッドです。外部公開してはなりません。
        /// </summary>
        /// <param name="entryItemType">リスト項目種別</param>
        /// <param name="idList">リスト項目ID一覧</param>
        /// <param name="denial">参照不可かどうか</param>
        /// <returns>結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "510" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCExchangePatternInternal.ModifyEntry_Internal(EntryItemType entryItemType, List<int> idList, bool denial)
        {
            // No constraints or cache sync run here. The result is a new AccBusinessResult, and
            // any exception from the data layer propagates out of the method.
            AccBusinessResult res = new AccBusinessResult();

            // entryItemType, idList and denial are passed unchanged to
            // UpdateRefMasterExchangePattern.
            DAFactory.Instance.CreateDAExchangePattern().UpdateRefMasterExchangePattern(entryItemType, idList, denial);

            return res;
        }
        #endregion

        #region ContainsMasterメソッド
        /// <summary>
        /// マスタに依存した為替換算パターンが存在するかどうか
        /// </summary>
        /// <param name="entryItemType">リスト項目種別</param>
        /// <param name="masterId">マスタのID</param>
        /// <returns>マスタに依存した為替換算パターンが存在する場合「true」、存在しない場合「false」を返却。</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "914" + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessBoolResult ContainsMaster(EntryItemType entryItemType, int masterId)
        {
            // The data layer's answer is placed directly into BusinessValue, with no constraints,
            // cache sync or status handling in this method.
            return new BusinessBoolResult()
            {
                BusinessValue = DAFactory.Instance.CreateDAExchangePattern().SelectContainMaster(entryItemType, masterId)
            };
        }

        #endregion

        #region 期首更新メソッド
        /// <summary>
        /// 為替換算パターンを更新します。
        /// 内部利用専用メソッドです。外部公開してはなりません。
        /// </summary>
        /// <param name="beExchangePatternList">為替換算パターン情報コレクション</param>
        /// <param name="beKmkList">勘定科目情報コレクション</param>
        /// <param name="beHojoList">補助科目情報コレクション</param>
        /// <param name="beBuList">部門情報コレクション</param>
        /// <returns>為替換算パターン情報コレクション</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "951" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEExchangePattern>> IBCExchangePatternInternal.UpdateAnnual_Internal(List<BEExchangePattern> beExchangePatternList, bool reUpdate, List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEBu> beBuList)
        {
            #region 事前の準備
            // Targets, the plural property, is set so the collection constraints below validate
            // every pattern in beExchangePatternList.
            BusinessEntityResult<List<BEExchangePattern>> res = new BusinessEntityResult<List<BEExchangePattern>>();
            BCExchangePatternMethodContext methodContext = new BCExchangePatternMethodContext(res);
            methodContext.Targets = beExchangePatternList;
            methodContext.MethodCode = MethodCode_UpdateAnnual;

            #region 拘束条件の追加及び検証
            // NotNull(必須)拘束を追加
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEExchangePattern>());
            // Spec(形式)拘束を追加
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEExchangePattern>());
            // 拘束条件の検証
            var constraintChecks = methodContext.CheckConstraints();
            if (constraintChecks.Status == BusinessStatus.Error) { return res; }
            #endregion
            #endregion

            #region 更新
            // newExchangePatternList collects what the caller gets back: with reUpdate, first the
            // patterns already stored, and then, in every case, the patterns inserted here.
            var newExchangePatternList = new List<BEExchangePattern>();
            var updTargetExchangePatternList = new List<BEExchangePattern>();
            // The working list is a new List, but AddRange copies references. Its entities are
            // therefore the caller's own objects, and ReSetId below also rewrites their IDs as
            // seen through beExchangePatternList.
            updTargetExchangePatternList.AddRange(beExchangePatternList);

            // 再更新
            if (reUpdate)
            {
                // 現在利用中のエリアの照合順序を取得
                var bpc = CallContextAccessor.GetBPContext();
                // The collation of the current database is read so that incoming pattern codes can
                // be compared the way that database compares them.
                var dbCollation = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(bpc.DatabaseName).BusinessValue;

                // 既に存在している全データを取得
                var findRes = this.Find(null);
                // Find(null) reads every stored pattern. If it fails, its trimmed error code is
                // set on the context and res is returned with the Find result as InnerResult.
                if (findRes.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(findRes.ErrorCode.Substring(8), findRes.ErrorMessage);
                    res.InnerResult = findRes;
                    return res;
                }
                // Existing patterns go into the return list first, and their codes fill a HashSet
                // whose comparer is built from the collation. Incoming patterns whose Code is
                // equal under that comparer are then removed; for example, under a
                // case-insensitive collation an incoming ABC is skipped when abc is already
                // stored.
                newExchangePatternList.AddRange(findRes.Target);

                // 更新先のパターン(照合順序、「パターンコード」で見たときの)のディクショナリを作成
                var targetAreaExchangePatterns = new HashSet<string>(
                    findRes.Target.Select(target => target.Code),
                    StringTool.CreateEqualityComparer(dbCollation));

                // 取込先のエリアの照合順序で「パターンコード」を比較した時に同じになるものを除外する
                updTargetExchangePatternList.RemoveAll(target =>
                    targetAreaExchangePatterns.Contains(target.Code));
            }
            #region 再登録対象のIDをクリア
            // ReSetId runs after the filtering, so only patterns that will be inserted have their
            // IDs cleared and remapped.
            this.ReSetId(updTargetExchangePatternList, beKmkList, beHojoList, beBuList);
            #endregion
            // 更新内容を作成
            methodContext.Targets = updTargetExchangePatternList;
            // 更新
            res = this.UpdateAnnualCore(methodContext);
            // If the insert fails, UpdateAnnualCore's result is returned as is, without the
            // existing patterns gathered above.
            if (res.Status == BusinessStatus.Error) { return res; }
            // At this point res.Target holds the patterns returned by BatchInsertWrapper.
            // Appending them after the existing ones gives the final list, which then replaces
            // Target.
            newExchangePatternList.AddRange(res.Target);

            // 戻り値設定
            res.Target = newExchangePatternList;
            #endregion

            return res;
        }
        #endregion

        #region 期首更新メソッド：共通処理
        /// <summary>
        /// データ更新処理(共通処理)
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        /// <returns>使用された為替換算パターン情報、エラーメッセージ</returns>
        private BusinessEntityResult<List<BEExchangePattern>> UpdateAnnualCore(BCExchangePatternMethodContext methodContext)
        {
            // Every pattern in methodContext.Targets is inserted in one batch into a fresh result.
            // Constraint errors are set through the context the caller built, and that call's
            // return value is what this method returns.
            var res = new BusinessEntityResult<List<BEExchangePattern>>();
            try
            {
                // データの作成
                res.Target = DAFactory.Instance.CreateDAExchangePattern().BatchInsertWrapper(methodContext.Targets);
            }
            catch (DuplicateKeyConstraintException exc)
            {
                ConstraintUnique constraintInfo = null;
                switch (exc.Constraint)
                {
                    // A batch has no single pattern to name, so a duplicate code is reported with
                    // detail code 001 and the generic 一括作成 message.
                    case DbConstraints.UK_ExchangePattern_Code:
                        constraintInfo = new ConstraintUnique(
                            "001",
                            ErrorMessageConstraint.GetUniqueCodeMessage2(BCExchangePattern.Info, "一括作成")
                        );
                        break;
                    case DbConstraints.UK_ExchangePatternEntry_ExchangePatternId_KmkId_HojoId:
                        constraintInfo = new ConstraintUnique(
                            "010",
                            ErrorMessageConstraint.GetUniqueIdMessage2("為替換算パターン内容")
                        );
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<List<BEExchangePattern>>)methodContext.SetConstraintError(constraintInfo);
            }
            catch (ReferenceConstraintException exc)
            {
                // For the same reason, GetConstraintReferenceTo1 builds messages that name no
                // specific pattern. Unhandled constraint names still lead to a rethrow.
                var constraintInfo = GetConstraintReferenceTo1(exc.Constraint);
                if (constraintInfo == null)
                {
                    throw;
                }
                else
                {
                    return (BusinessEntityResult<List<BEExchangePattern>>)methodContext.SetConstraintError(constraintInfo);
                }
            }
            return res;
        }
        #endregion

        #region IdをResetするメソッド
        /// <summary>
        /// 為替換算パターンのIDをリセット
        /// </summary>
        /// <param name="exchangePatternList">為替換算パターン情報一覧</param>
        /// <param name="beKmkList">勘定科目情報一覧</param>
        /// <param name="beHojoList">補助科目情報一覧</param>
        /// <param name="beBuList">部門情報一覧</param>
        private void ReSetId(List<BEExchangePattern> exchangePatternList, List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEBu> beBuList)
        {
            // 名称でIdを引き変えるために
            // 勘定科目:取込元のID、名称のディクショナリを作る
            var beKmkDict = new Dictionary<int, BEKmk>();
            // Each imported kmk is indexed by OrgId, so a pattern's old kmk IDs can be looked up
            // and replaced with the imported item's Id. Items with OrgId of 0 or less are left out
            // of the index.
            beKmkList.ForEach(target =>
            {
                if (target.OrgId <= 0)
                {
                    return;
                }
                // Dictionary.Add throws ArgumentException when two items share an OrgId, so each
                // list must hold distinct positive OrgIds. The same rule applies to the hojo and
                // bu lists below.
                beKmkDict.Add(target.OrgId, target);
            });
            // 補助科目:取込元のID、名称のディクショナリを作る
            var beHojoDict = new Dictionary<int, BEHojo>();
            beHojoList.ForEach(target =>
            {
                if (target.OrgId <= 0)
                {
                    return;
                }
                beHojoDict.Add(target.OrgId, target);
            });
            // 部門:取込元のID、名称のディクショナリを作る
            var beBuDict = new Dictionary<int, BEBu>();
            beBuList.ForEach(target =>
            {
                if (target.OrgId <= 0)
                {
                    return;
                }
                beBuDict.Add(target.OrgId, target);
            });

            // パターンの処理
            exchangePatternList.ForEach(target =>
            {
                // kmk, hojo and bu are reused across lookups. TryGetValue sets its out argument to
                // null when the key is missing, so no value from an earlier lookup carries over.
                // The pattern's own Id is set to 0 next.
                BEKmk kmk = null;
                BEHojo hojo = null;
                BEBu bu = null;
                // ID
                target.Id = 0;
                // 借方勘定科目
                beKmkDict.TryGetValue(target.DrKmkId, out kmk);
                // For example, DrKmkId 15 with an imported kmk whose OrgId is 15 and Id is 42
                // becomes 42; if no kmk has OrgId 15, it becomes 0. An ID of 0 stays 0, because no
                // OrgId of 0 or less was indexed.
                target.DrKmkId = kmk != null ? kmk.Id : 0;
                // 貸方勘定科目
                beKmkDict.TryGetValue(target.CrKmkId, out kmk);
                target.CrKmkId = kmk != null ? kmk.Id : 0;
                // 借方補助科目
                beHojoDict.TryGetValue(target.DrHojoId, out hojo);
                target.DrHojoId = hojo != null ? hojo.Id : 0;
                // 貸方補助科目
                beHojoDict.TryGetValue(target.CrHojoId, out hojo);
                target.CrHojoId = hojo != null ? hojo.Id : 0;
                // 部門
                beBuDict.TryGetValue(target.BuId, out bu);
                // The bu ID follows the same rule, so a pattern whose bu is not found in beBuList
                // ends up with BuId 0.
                target.BuId = bu != null ? bu.Id : 0;
                // 為替換算パターン内容
                target.ExchangePatternEntryList.ForEach(entry =>
               {
                   // 勘定科目
                   beKmkDict.TryGetValue(entry.KmkId, out kmk);
                   // Each entry's kmk and hojo IDs are remapped in the same way; an entry whose
                   // kmk is not found gets KmkId 0.
                   entry.KmkId = kmk != null ? kmk.Id : 0;
                   // 補助科目
                   beHojoDict.TryGetValue(entry.HojoId, out hojo);
                   entry.HojoId = hojo != null ? hojo.Id : 0;
               });
            });
        }
        #endregion

        #region GetConstraintReferenceTo
        /// <summary>
        /// 参照マスタの拘束情報を場合分けして取得する
        /// </summary>
        /// <param name="constraintName">拘束情報名</param>
        /// <returns>拘束情報</returns>
        private static ConstraintReferenceTo GetConstraintReferenceTo1(string constraintName)
        {
            // The message builder here takes only the master name and refers to no particular
            // pattern, matching its use for the batch insert in UpdateAnnualCore.
            Func<string, string> errorMessageCreater = masterName =>
            {
                return ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCExchangePattern.Info, masterName);
            };

            return GetConstraintReferenceToCore(constraintName, errorMessageCreater);
        }
        #endregion

        #region GetConstraintReferenceTo
        /// <summary>
        /// 参照マスタの拘束情報を場合分けして取得する
        /// </summary>
        /// <param name="beExchangePattern">指定対象データ</param>
        /// <param name="constraintName">拘束情報名</param>
        /// <returns>拘束情報</returns>
        private static ConstraintReferenceTo GetConstraintReferenceTo3(string constraintName, BEExchangePattern beExchangePattern)
        {
            // The lambda captures beExchangePattern, so the message can name the pattern being
            // created or modified.
            Func<string, string> errorMessageCreater = masterName =>
            {
                return ErrorMessageConstraint.GetNotExistRefMasterMessage3(BCExchangePattern.Info, beExchangePattern, masterName);
            };

            return GetConstraintReferenceToCore(constraintName, errorMessageCreater);
        }

        /// <summary>
        /// 参照マスタの拘束情報を場合分けして取得する
        /// </summary>
        /// <param name="constraintName">拘束情報名</param>
        /// <param name="errorMessageCreater">エラーメッセージコマンド</param>
        /// <returns>拘束情報</returns>
        private static ConstraintReferenceTo GetConstraintReferenceToCore(string constraintName, Func<string, string> errorMessageCreater)
        {
            ConstraintReferenceTo constraintInfo = null;

            // Each handled foreign-key name maps to detail code 007 and a message naming the
            // missing master, built by the supplied errorMessageCreater.
            switch (constraintName)
            {
                case DbConstraints.FK_ExchangePattern_BuId:
                    constraintInfo = new ConstraintReferenceTo(
                        "007",
                        errorMessageCreater("部門"));
                    break;
                // Debit, credit and entry kmk keys share one branch, so all three report 勘定科目; the
                // hojo keys below likewise all report 補助科目.
                case DbConstraints.FK_ExchangePattern_DrKmkId:
                case DbConstraints.FK_ExchangePattern_CrKmkId:
                case DbConstraints.FK_ExchangePatternEntry_KmkId:
                    constraintInfo = new ConstraintReferenceTo(
                        "007",
                        errorMessageCreater("勘定科目"));
                    break;
                case DbConstraints.FK_ExchangePattern_DrHojoId:
                case DbConstraints.FK_ExchangePattern_CrHojoId:
                case DbConstraints.FK_ExchangePatternEntry_HojoId:
                    constraintInfo = new ConstraintReferenceTo(
                        "007",
                        errorMessageCreater("補助科目"));
                    break;
            }

            // Names with no case, such as FK_ExchangePatternEntry_ExchangePatternId or
            // PK_ExchangePattern, leave constraintInfo null, and the callers then rethrow the
            // original exception.
            return constraintInfo;
        }
        #endregion

		#region インナークラスの定義
		/// <summary>
		/// 存在借方貸方拘束を行います。
		/// </summary>
		private class ExceptionConstraintNoExchangePatternEntry : IBusinessConstraint
		{
            /// <summary>エラーメッセージ</summary>
            private const string ErrorMessage = "為替換算パターン '{0} {1}' に為替換算パターン内容を指定してください。";
			/// <summary>
			/// The check does nothing when the context is not a BCExchangePatternMethodContext or
			/// its Target is not a single BEExchangePattern.
			/// </summary>
			public void Check(BCMethodContext methodContext)
			{
				BCExchangePatternMethodContext bCMethodContext = methodContext as BCExchangePatternMethodContext;
				if(bCMethodContext == null) { return; }
				BEExchangePattern beExchangePattern = bCMethodContext.Target as BEExchangePattern;
				if(beExchangePattern == null) { return; }

                // A pattern with no entries is rejected by throwing TormetoBCException with
                // Warning severity, rather than by calling SetConstraintError. The message
                // includes the pattern's Code and Name.
                if (beExchangePattern.ExchangePatternEntryList.Count == 0) {
                    throw new TormetoBCException(string.Format(ErrorMessage, beExchangePattern.Code, beExchangePattern.Name), EventLogEntryType.Warning);
                }
			}
		}
        /// <summary>
        /// 勘定科目と補助科目の組み合わせが存在する検証を行います。
        /// </summary>
        private class ConstraintExistHojoCombination : IBusinessConstraint
        {
            #region プライベート定数(検証用)
            /// <summary>エラーコード</summary>
            private const string ErrorCode = "007";
            #endregion

            #region 検証メソッドの定義
            /// <summary>
            /// メソッドコンテキストに対する事前条件を検証します。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト(検証対象が設定されている)</param>
            public void Check(BCMethodContext methodContext)
            {
                // As in the other nested constraints, a different context type or a non-pattern
                // Target makes the check pass silently.
                BCExchangePatternMethodContext context = methodContext as BCExchangePatternMethodContext;
                if (context == null) { return; }
                BEExchangePattern beExchangePattern = context.Target as BEExchangePattern;
                if (beExchangePattern == null) { return; }

                // RetrieveHojo loads the context's HojoDictionary for this pattern. When it
                // returns false, this check ends without setting an error of its own.
                if (!context.RetrieveHojo(beExchangePattern)) { return; }
                // CheckCore returns true when every specified hojo is paired with its kmk;
                // otherwise a single 007 error is set for the whole pattern.
                if (CheckCore(beExchangePattern, context)) { return; }

                // Despite its name, masterName holds the full message text from
                // GetNotExistRefMasterMessage3, naming 補助科目 as the missing master.
                string masterName = ErrorMessageConstraint.GetNotExistRefMasterMessage3(BCExchangePattern.Info, beExchangePattern, "補助科目");
                methodContext.SetConstraintError(ErrorCode, masterName);
            }
            #endregion

            #region コアの処理
            /// <summary>
            /// 検証を行うコアの処理
            /// </summary>
            /// <param name="beExchangePattern">対象</param>
            /// <param name="context">コンテキスト</param>
            /// <returns>bool</returns>
            private bool CheckCore(BEExchangePattern beExchangePattern, BCExchangePatternMethodContext context)
            {
                // A zero hojo ID means no hojo is specified, and that side counts as a match.
                bool match1 = true;
                bool match2 = true;
                if (beExchangePattern.DrHojoId != 0)
                {
                    // The pair (hojo ID, kmk ID) must be present in HojoDictionary. For example,
                    // DrHojoId 7 with DrKmkId 3 passes only if the dictionary holds the pair 7 and
                    // 3.
                    match1 = context.HojoDictionary.Contains(new KeyValuePair<int, int>(beExchangePattern.DrHojoId, beExchangePattern.DrKmkId));
                }
                if (beExchangePattern.CrHojoId != 0)
                {
                    match2 = context.HojoDictionary.Contains(new KeyValuePair<int, int>(beExchangePattern.CrHojoId, beExchangePattern.CrKmkId));
                }

                // 変換差額パターン内容の検証 OrElse
                var match3 = beExchangePattern.ExchangePatternEntryList.All(
                    entry =>
                    {
                        // All is true for an empty entry list, and an entry with HojoId 0 passes.
                        // Otherwise the entry's hojo must be paired with that entry's own KmkId.
                        return entry.HojoId != 0
                            ? context.HojoDictionary.Contains(new KeyValuePair<int, int>(entry.HojoId, entry.KmkId))
                            : true;
                    });

                // All three results are computed before they are combined, so a mismatch on the
                // debit side, the credit side or any entry fails the whole pattern.
                return match1 && match2 && match3;
            }
            #endregion
        }
        /// <summary>
        /// 換算差額を調整する部門を入力する制約です。
        /// </summary>
        private class ConstraintNecessaryToSpecifyBu : IBusinessConstraint
        {
            #region プライベート定数(検証用)
            /// <summary>エラーコード</summary>
            private const string ErrorCode = "302";
            #endregion

            #region 検証メソッドの定義
            /// <summary>
            /// メソッドコンテキストに対する事前条件を検証します。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト(検証対象が設定されている)</param>
            public void Check(BCMethodContext methodContext)
            {
                BCExchangePatternMethodContext context = methodContext as BCExchangePatternMethodContext;
                if (context == null) { return; }
                BEExchangePattern beExchangePattern = context.Target as BEExchangePattern;
                if (beExchangePattern == null) { return; }

                // RetrieveComp loads context.Comp. If it returns false, the check ends without an
                // error from this class.
                if (!context.RetrieveComp()) { return; }
                // An error needs all three conditions: BuManageMode is not NotManage, the pattern
                // uses BuOrderType.SpecifiedBuId, and BuId is 0. For example, SpecifiedBuId with
                // BuId 5 passes, and under NotManage any BuId passes.
                if (context.Comp.BuManageMode != BuManageMode.NotManage && beExchangePattern.BuOrderType == BuOrderType.SpecifiedBuId && beExchangePattern.BuId == 0)
                {
                    methodContext.SetConstraintError(ErrorCode, "換算差額を調整する部門を指定してください。");
                }
            }
            #endregion
        }
        /// <summary>
        /// 換算差額を調整する勘定科目を入力する制約です。
        /// </summary>
        private class ConstraintNecessaryToSpecifyKmk : IBusinessConstraint
        {
            #region プライベート定数(検証用)
            /// <summary>エラーコード</summary>
            private const string ErrorCode = "302";
            /// <summary>エラーメッセージ</summary>
            private const string ErrorMessageFormat = "換算差額を調整する勘定科目({0})を指定してください。";
            #endregion

            #region 検証メソッドの定義
            /// <summary>
            /// メソッドコンテキストに対する事前条件を検証します。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト(検証対象が設定されている)</param>
            public void Check(BCMethodContext methodContext)
            {
                BCExchangePatternMethodContext context = methodContext as BCExchangePatternMethodContext;
                if (context == null) { return; }
                BEExchangePattern beExchangePattern = context.Target as BEExchangePattern;
                if (beExchangePattern == null) { return; }

                // Debit is checked first, and each branch returns after setting its error, so a
                // pattern missing both kmks reports only 借方.
                if (beExchangePattern.DrKmkId == 0)
                {
                    methodContext.SetConstraintError(ErrorCode, string.Format(ErrorMessageFormat, "借方"));
                    return;
                }
                if (beExchangePattern.CrKmkId == 0)
                {
                    methodContext.SetConstraintError(ErrorCode, string.Format(ErrorMessageFormat, "貸方"));
                    return;
                }
            }
            #endregion
        }
        /// <summary>
        /// 勘定科目に補助科目が指定されないように制限する制約です。
        /// </summary>
        private class ConstraintExistKmkHasHojo : IBusinessConstraint
        {
            #region プライベート定数(検証用)
            /// <summary>エラーコード</summary>
            private const string ErrorCode = "343";
            /// <summary>エラーメッセージ</summary>
            private static readonly string s_ErrorMessageFormat = "換算差額を調整する勘定科目({0})に、補助科目が設定された勘定科目が指定されています。"
                + Environment.NewLine
                + "補助科目が設定されていない勘定科目を指定してください。";
            #endregion

            #region 検証メソッドの定義
            /// <summary>
            /// メソッドコンテキストに対する事前条件を検証します。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト(検証対象が設定されている)</param>
            public void Check(BCMethodContext methodContext)
            {
                BCExchangePatternMethodContext context = methodContext as BCExchangePatternMethodContext;
                if (context == null) { return; }
                BEExchangePattern beExchangePattern = context.Target as BEExchangePattern;
                if (beExchangePattern == null) { return; }

                // RetrieveKmk fills context.KmkDictionary for this pattern. A false return skips
                // the check.
                if (!context.RetrieveKmk(beExchangePattern)) { return; }
                // CheckCore returns 借方 or 貸方 for the first side whose kmk has hojo, or null when
                // neither does. The returned word is inserted into the message.
                var errorType = this.CheckCore(beExchangePattern, context);
                if (errorType == null) { return; }

                methodContext.SetConstraintError(ErrorCode, string.Format(s_ErrorMessageFormat, errorType));
            }
            #endregion

            #region コアの処理
            /// <summary>
            /// 検証を行うコアの処理
            /// </summary>
            /// <param name="beExchangePattern">対象</param>
            /// <param name="context">コンテキスト</param>
            /// <returns>bool</returns>
            private string CheckCore(BEExchangePattern beExchangePattern, BCExchangePatternMethodContext context)
            {
                // A kmk ID that is not in KmkDictionary is not checked here. A zero debit or
                // credit kmk is reported by ConstraintNecessaryToSpecifyKmk instead.
                if (context.KmkDictionary.ContainsKey(beExchangePattern.DrKmkId))
                {
                    var drKmk = context.KmkDictionary[beExchangePattern.DrKmkId];
                    // A kmk whose HojoCount is not 0 is rejected. Debit is tested before credit,
                    // so when both sides have hojo only 借方 is reported.
                    if (drKmk != null && drKmk.HojoCount != 0)
                    {
                        return "借方";
                    }
                }
                if (context.KmkDictionary.ContainsKey(beExchangePattern.CrKmkId))
                {
                    var crKmk = context.KmkDictionary[beExchangePattern.CrKmkId];
                    if (crKmk != null && crKmk.HojoCount != 0)
                    {
                        return "貸方";
                    }
                }
                return null;
            }
            #endregion
        }
        /// <summary>
        /// 換算差額を調整する勘定科目を入力する制約です。
        /// </summary>
        private class ConstraintNecessaryToSpecifyEntryKmk : IBusinessConstraint
        {
            #region プライベート定数(検証用)
            /// <summary>エラーコード</summary>
            private const string ErrorCode = "302";
            #endregion

            #region 検証メソッドの定義
            /// <summary>
            /// メソッドコンテキストに対する事前条件を検証します。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト(検証対象が設定されている)</param>
            public void Check(BCMethodContext methodContext)
            {
                BCExchangePatternMethodContext context = methodContext as BCExchangePatternMethodContext;
                if (context == null) { return; }
                BEExchangePattern beExchangePattern = context.Target as BEExchangePattern;
                if (beExchangePattern == null) { return; }

                // Exists stops at the first entry with KmkId 0, so one error is set however many
                // entries lack a kmk.
                if (beExchangePattern.ExchangePatternEntryList.Exists(entry => entry.KmkId == 0))
                {
                    methodContext.SetConstraintError(ErrorCode, "換算対象科目の勘定科目を指定してください。");
                }
            }
            #endregion
        }
        /// <summary>
        /// 明細に補助科目が指定されないように制限する制約です。
        /// </summary>
        private class ConstraintExistEntryKmkHasHojo : IBusinessConstraint
        {
            #region プライベート定数(検証用)
            /// <summary>エラーコード</summary>
            private const string ErrorCode = "343";
            #endregion

            #region 検証メソッドの定義
            /// <summary>
            /// メソッドコンテキストに対する事前条件を検証します。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト(検証対象が設定されている)</param>
            public void Check(BCMethodContext methodContext)
            {
                BCExchangePatternMethodContext context = methodContext as BCExchangePatternMethodContext;
                if (context == null) { return; }
                BEExchangePattern beExchangePattern = context.Target as BEExchangePattern;
                if (beExchangePattern == null) { return; }

                // This uses the same KmkDictionary that ConstraintExistKmkHasHojo reads, loaded
                // for this pattern by RetrieveKmk. A false return skips the check.
                if (!context.RetrieveKmk(beExchangePattern)) { return; }
                string code = null;
                string name = null;
                // The lambda copies the first offending kmk's Code and Name into the captured
                // locals. Exists stops at that entry, so the message names only that kmk. An entry
                // kmk ID not found in the dictionary leaves beKmk null and passes.
                if (beExchangePattern.ExchangePatternEntryList.Exists(entry =>
                    {
                        BEKmk beKmk;
                        context.KmkDictionary.TryGetValue(entry.KmkId, out beKmk);
                        if (beKmk != null && beKmk.HojoCount != 0)
                        {
                            code = beKmk.Code;
                            name = beKmk.Name;
                            return true;
                        }
                        return false;
                    }))
                {
                    // The message uses the kmk's own Code and Name rather than the pattern's, so
                    // it points to the entry's kmk that must be replaced.
                    methodContext.SetConstraintError(ErrorCode, string.Format(
                        "換算対象科目 '{0} {1}' に補助科目が設定されています。" + Environment.NewLine + "補助科目が設定されていない勘定科目を指定してください。", code, name));
                }
            }
            #endregion
        }
		#endregion

		#region DBの制約名称
		/// <summary>
		/// 外部キー制約名一覧
		/// </summary>
		internal static class DbConstraints
		{
			/// <summary>
			/// These strings are compared with exc.Constraint in the catch blocks and in
			/// GetConstraintReferenceToCore, so each must equal the database constraint name
			/// exactly. A name that does not match leads to a rethrow instead of a constraint
			/// error.
			/// </summary>
			public const string PK_ExchangePattern = "PK_ExchangePattern";
			public const string UK_ExchangePattern_Code = "UK_ExchangePattern_Code";
            public const string UK_ExchangePatternEntry_ExchangePatternId_KmkId_HojoId = "UK_ExchangePatternEntry_ExchangePatternId_KmkId_HojoId";

            /// <summary>
            /// Only the Dr/Cr kmk, Dr/Cr hojo, bu and entry kmk and hojo keys have mappings;
            /// FK_ExchangePatternEntry_ExchangePatternId has none.
            /// </summary>
            public const string FK_ExchangePattern_DrKmkId = "FK_ExchangePattern_DrKmkId";
            public const string FK_ExchangePattern_CrKmkId = "FK_ExchangePattern_CrKmkId";
            public const string FK_ExchangePattern_DrHojoId = "FK_ExchangePattern_DrHojoId";
            public const string FK_ExchangePattern_CrHojoId = "FK_ExchangePattern_CrHojoId";
            public const string FK_ExchangePattern_BuId = "FK_ExchangePattern_BuId";
            public const string FK_ExchangePatternEntry_ExchangePatternId = "FK_ExchangePatternEntry_ExchangePatternId";
            public const string FK_ExchangePatternEntry_KmkId = "FK_ExchangePatternEntry_KmkId";
            public const string FK_ExchangePatternEntry_HojoId = "FK_ExchangePatternEntry_HojoId";
		}
		#endregion
	}
}
