/*
 * Implements the fee-class master operations: create, modify, erase, find and get. Each public
 * method wraps a fresh result in a BCFeeClassMethodContext, adds constraint objects, and returns
 * early when CheckConstraints reports an error; only after that does it call DAFeeClass. Database
 * unique and foreign-key violations with known names become numbered constraint errors, and any
 * other constraint name is rethrown. Modify and Erase add ConstraintBeginLock to their checks and
 * call Unlock only after the write succeeds. Erase also locks the EBJournalSetting exclusive
 * record and detaches the fee class from journal settings before deleting it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent {

    /// <summary>
    /// （会計BC）手数料区分
    /// </summary>
    /// <remarks>
    /// 手数料区分管理。
    /// </remarks>
    ///
    [
    ExceptionContext("手数料区分", BCFeeClass.ErrCode, ServerLayerType.BusinessComponent),
    LoggingContext,
    SessionContext(SessionMode.None),
    OperationLogContext
    ]
    public class BCFeeClass : ContextBoundObject, IBCFeeClass {

        #region 定数

        /// <summary>
        /// Master name that is passed into the not-exist, update, duplicate-name and reference
        /// error messages built here.
        /// </summary>
        internal const string Info = "手数料区分";

        #region 例外処理用定数

        /// <summary>
        /// Prefix for every code in this class. Method codes append a three-digit step, so "BCFCL"
        /// + "010" gives "BCFCL010". The MethodException codes also append ExpErrCode, which gives
        /// "BCFCL010900" for Create.
        /// </summary>
        internal const string ErrCode = "BCFCL";

        internal const string ExpErrCode = "900";
        #endregion

        #region メソッドコード

        /// <summary>
        /// メソッドコード（新規登録）を表す定数です。
        /// </summary>
        private const string MethodCode_Create = ErrCode + "010";

        /// <summary>
        /// メソッドコード（更新登録）を表す定数です。
        /// </summary>
        private const string MethodCode_Modify = ErrCode + "020";

        /// <summary>
        /// メソッドコード（削除）を表す定数です。
        /// </summary>
        private const string MethodCode_Erase = ErrCode + "030";

        /// <summary>
        /// メソッドコード（検索）を表す定数です。
        /// </summary>
        private const string MethodCode_Find = ErrCode + "050";

        /// <summary>
        /// メソッドコード（取得）を表す定数です。
        /// </summary>
        private const string MethodCode_Get = ErrCode + "060";
        #endregion

        #region データベース制約
        /// <summary>データベース制約名</summary>
        internal static class DbConstraints {
            /// <summary>
            /// Create and Modify compare UK_FeeClass_Name with the constraint named by a
            /// duplicate-key exception to choose the error they report.
            /// </summary>
            public const string PK_FeeClass = "PK_FeeClass";
            public const string UK_FeeClass_Name = "UK_FeeClass_Name";
        }
        #endregion

        #endregion

        #region ビジネスロジック処理

        #region 新規登録

        /// <summary>
        /// 手数料区分を新規登録します。
        /// </summary>
        /// 
        /// <remarks>
        /// <para>引数の<paramref name="beFeeClass"/>で指定された手数料区分の新規登録を行います。</para>
        /// </remarks>
        /// 
        /// <param name="beFeeClass">手数料区分クラスインスタンス</param>
        /// 
        /// <returns>登録した手数料区分クラスのインスタンスを含むリザルトクラスのインスタンス</returns>
        ///
        [
        MethodException(ExceptionVerbType.Create, ErrCode = BCFeeClass.ErrCode + "010" + BCFeeClass.ExpErrCode),
        TransactionSupport(TransactionMode.Required),
        OperationLogEntry(OperationLogType.Create, "手数料区分[@Name]を作成")
        ]
        public BusinessEntityResult<BEFeeClass> Create(BEFeeClass beFeeClass) {
            // The result is handed to the context, which records constraint errors into it.
            // CheckConstraints returns that result, which is cast back to the entity result type.
            BusinessEntityResult<BEFeeClass> result = new BusinessEntityResult<BEFeeClass>();
            BCFeeClassMethodContext methodContext = new BCFeeClassMethodContext(result);

            methodContext.Target = beFeeClass;
            methodContext.MethodCode = MethodCode_Create;
            // Checks are the null check, the spec check, and then the fee-range rule defined in
            // this class; any reported error ends the method before the insert.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintFeeRange());

            result = (BusinessEntityResult<BEFeeClass>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error) {
                return result;
            }

            //Insertエラー（一意性制約違反判定）
            try {
                // Target becomes the entity returned by Insert, not the argument object.
                result.Target = DAFactory.Instance.CreateDAFeeClass().Insert(beFeeClass);

            } catch (DuplicateKeyConstraintException ex) {
                ConstraintUnique constraintError = null;

                // Only a clash on the unique name key becomes constraint error "009" with a
                // duplicate-name message; any other constraint name is rethrown unchanged.
                switch (ex.Constraint) {    //制約オブジェクト名
                case DbConstraints.UK_FeeClass_Name:
                    constraintError = new ConstraintUnique("009", ErrorMessageConstraint.GetUniqueNameMessage(Info, beFeeClass.Name));
                    break;
                default:
                    throw;
                }

                return (BusinessEntityResult<BEFeeClass>)methodContext.SetConstraintError(constraintError);
            }
            // Fills the @Name placeholder used in the OperationLogEntry text; it is reached only
            // after a successful insert.
            CallContextAccessor.GetBPContext().SetOpLogSummary("@Name", beFeeClass.Name);

            return result;
        }

        #endregion

        #region 更新登録
        /// <summary>
        /// 手数料区分を更新登録します。
        /// </summary>
        /// 
        /// <remarks>
        /// <para>引数の<paramref name="beFeeClass"/>で指定された手数料区分の更新登録を行います。</para>
        /// </remarks>
        /// 
        /// <param name="beFeeClass">手数料区分クラスインスタンス</param>
        /// 
        /// <returns>更新後の手数料区分クラスのインスタンスを含むリザルトクラスのインスタンス</returns>
        ///
        [
        MethodException(ExceptionVerbType.Modify, ErrCode = BCFeeClass.ErrCode + "020" + BCFeeClass.ExpErrCode),
        TransactionSupport(TransactionMode.Required),
        OperationLogEntry(OperationLogType.Modify, "手数料区分[@Name]を修正")
        ]
        public BusinessEntityResult<BEFeeClass> Modify(BEFeeClass beFeeClass) {
            BusinessEntityResult<BEFeeClass> result = new BusinessEntityResult<BEFeeClass>();
            BCFeeClassMethodContext methodContext = new BCFeeClassMethodContext(result);

            methodContext.Target = beFeeClass;
            methodContext.MethodCode = MethodCode_Modify;
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintFeeRange());
            // Beyond Create's checks, Modify adds the lock, existence ("003") and update ("004")
            // constraints, in that order.
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(Info)));

            result = (BusinessEntityResult<BEFeeClass>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error) {
                return result;
            }

            //Updateエラー（一意性制約違反判定）
            try {
                int resultCount = 0;
                result.Target = DAFactory.Instance.CreateDAFeeClass().Update(beFeeClass, out resultCount);
            } catch (DuplicateKeyConstraintException ex) {
                ConstraintUnique constraintError = null;

                // Uses the same name-key mapping as Create, so a rename onto an existing name
                // reports "009".
                switch (ex.Constraint) {    //制約オブジェクト名
                case DbConstraints.UK_FeeClass_Name:
                    constraintError = new ConstraintUnique("009", ErrorMessageConstraint.GetUniqueNameMessage(Info, beFeeClass.Name));
                    break;
                default:
                    throw;
                }

                return (BusinessEntityResult<BEFeeClass>)methodContext.SetConstraintError(constraintError);
            }

            // Reached only when validation and the update both succeed.
            methodContext.Unlock();
            CallContextAccessor.GetBPContext().SetOpLogSummary("@Name", beFeeClass.Name);

            return result;
        }

        /// <summary>
        /// 手数料区分範囲値１、２の範囲チェック用検査オブジェクトです。
        /// </summary>
        private sealed class ExceptionConstraintFeeRange : IBusinessConstraint {
            /// <summary>
            /// Rejects a fee range whose second bound is set but is not above the first; a target
            /// that is not a BEFeeClass is ignored. Example: FeeRange1 1000 with FeeRange2 1000
            /// throws, FeeRange2 1500 passes, and FeeRange2 0 passes whatever FeeRange1 holds.
            /// </summary>
            public void Check(BCMethodContext methodContext) {
                BEFeeClass target = methodContext.Target as BEFeeClass;
                if (target == null) {
                    return;
                }

                //手数料範囲２の値が０ではなく、かつ手数料範囲１の値以下の場合はエラー
                if (target.FeeRange2 != 0 && target.FeeRange2 <= target.FeeRange1) {
                    throw new TormetoBCException("手数料範囲が不正です。" + Environment.NewLine + "手数料範囲２は手数料範囲１の金額を超えている必要があります。");
                }
            }
        }
        #endregion

        #region 削除
        /// <summary>
        /// 手数料区分を削除します。
        /// </summary>
        /// 
        /// <remarks>
        /// <para>引数の<paramref name="beFeeClass"/>で指定された手数料区分の削除を行います。</para>
        /// </remarks>
        /// 
        /// <param name="beFeeClass">手数料区分クラスインスタンス</param>
        /// 
        /// <returns>削除結果を返すリザルトクラスのインスタンス</returns>
        ///
        [
        MethodException(ExceptionVerbType.Erase, ErrCode = BCFeeClass.ErrCode + "030" + BCFeeClass.ExpErrCode),
        TransactionSupport(TransactionMode.Required),
        OperationLogEntry(OperationLogType.Erase, "手数料区分[@Name]を削除")
        ]
        public BusinessResult Erase(BEFeeClass beFeeClass) {
            BusinessResult result = new BusinessResult();
            BCFeeClassMethodContext methodContext = new BCFeeClassMethodContext(result);

            methodContext.Target = beFeeClass;
            methodContext.MethodCode = MethodCode_Erase;
            // Uses the same lock, existence and update checks as Modify, but not the fee-range
            // rule.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(Info)));

            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error) {
                return result;
            }

            // 入出金仕訳設定の使用チェック
            BIExclusiveRecordResult lockRes = BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(new BEExclusiveRecord("EBJournalSetting", 0));

            if (lockRes.Status == BusinessStatus.Error) {
                // Uses the whole remainder of the callee's error code from index 8, unlike the
                // three-character cut in the method contexts.
                methodContext.SetConstraintError(lockRes.ErrorCode.Substring(8), lockRes.ErrorMessage);
                result.InnerResult = lockRes;
                return result;
            }

            // When the lock is not obtained, error "002" names the user recorded on the first
            // returned exclusive record.
            if (!lockRes.IsLocked) {
                methodContext.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4("入出金仕訳設定", BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(lockRes.ExclusiveRecords[0].UserId), Info, "削除"));
                return result;
            }

            // Passes this fee class's id to ModifyConnectionItem_Internal for the FeeClass entry
            // type, with false as given, before the row is deleted.
            BusinessResult connRes = BCFactory.Instance.CreateBCEBJournalSettingInternal().ModifyConnectionItem_Internal(EntryItemType.FeeClass, new List<int> { beFeeClass.Id }, false);

            if (connRes.Status == BusinessStatus.Error) {
                methodContext.SetConstraintError(connRes.ErrorCode.Substring(8), connRes.ErrorMessage);
                result.InnerResult = connRes;
                return result;
            }

            //削除エラー（外部キー制約違反判定）
            try {
                DAFactory.Instance.CreateDAFeeClass().Delete(beFeeClass);
            } catch (ReferenceConstraintException ex) {
                ConstraintReferenceBy constraintError = null;

                // A remaining reference through the FK_EBJournalSetting_FeeClassId key becomes
                // error "005"; any other reference violation is rethrown.
                switch (ex.Constraint) {    //制約オブジェクト名
                case "FK_EBJournalSetting_FeeClassId":
                    constraintError = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage(Info, "入出金仕訳設定", "削除"));
                    break;
                default:
                    throw;
                }

                return methodContext.SetConstraintError(constraintError);
            }

            // The journal-setting lock is released only when lockRes is not a repeated lock, so a
            // repeated lock stays held after this method returns.
            if (!lockRes.IsRepeatedLock) {
                BusinessResult unlockResult = BCCommonFactory.Instance.CreateBCExclusiveRecord().Unlock(lockRes.LockedRecord);
                if (unlockResult.Status == BusinessStatus.Error) {
                    result = methodContext.SetConstraintError(unlockResult.ErrorCode.Substring(8), unlockResult.ErrorMessage);
                    result.InnerResult = unlockResult;
                    return result;
                }
            }

            methodContext.Unlock();
            // The logged name comes from the context's Source entity, not from the argument.
            BEFeeClass target = methodContext.Source as BEFeeClass;
            CallContextAccessor.GetBPContext().SetOpLogSummary("@Name", target.Name);

            return result;
        }
        #endregion

        #region 検索

        /// <summary>
        /// 手数料区分を検索します。
        /// </summary>
        /// 
        /// <remarks>
        /// <para>引数の<paramref name="beCondition"/>で指定された任意条件で手数料区分の検索を行います。</para>
        /// </remarks>
        /// 
        /// <param name="beCondition">手数料区分条件クラスインスタンス</param>
        /// 
        /// <returns>検索した手数料区分クラスのインスタンスを含むリザルトクラスのインスタンス</returns>
        /// 
        [
        MethodException(ExceptionVerbType.Find, ErrCode = BCFeeClass.ErrCode + "050" + BCFeeClass.ExpErrCode),
        TransactionSupport(TransactionMode.NotSupported)
        ]
        public BusinessEntityResult<List<BEFeeClass>> Find(BEFeeClassCondition beCondition) {
            BusinessEntityResult<List<BEFeeClass>> result = new BusinessEntityResult<List<BEFeeClass>>();
            // Only a condition-spec check is added; no lock constraint is used, and the attribute
            // sets TransactionMode.NotSupported.
            BCMethodContext methodContext = new BCFeeClassMethodContext(result);

            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            result = (BusinessEntityResult<List<BEFeeClass>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error) {
                return result;
            }

            // The condition is passed unchanged to Select, and its list becomes Target.
            result.Target = DAFactory.Instance.CreateDAFeeClass().Select(beCondition);

            return result;
        }
        #endregion

        #region 取得

        /// <summary>
        /// 指定した手数料区分を取得します。
        /// </summary>
        /// 
        /// <remarks>
        /// <para>引数の<paramref name="id"/>で指定されたIDを持つ手数料区分の取得を行います。</para>
        /// </remarks>
        /// 
        /// <param name="id">ID</param>
        /// <param name="forUpdate">取得データを更新用とするのかのフラグ</param>
        /// 
        /// <returns>取得した手数料区分のインスタンスを含むリザルトクラスのインスタンス</returns>
        ///
        [
        MethodException(ExceptionVerbType.Get, ErrCode = BCFeeClass.ErrCode + "060" + BCFeeClass.ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
        public BusinessEntityWithLockResult<BEFeeClass> Get(int id, bool forUpdate) {
            BusinessEntityWithLockResult<BEFeeClass> result = new BusinessEntityWithLockResult<BEFeeClass>();
            BCFeeClassMethodContext methodContext = new BCFeeClassMethodContext(result);

            methodContext.TargetId = id;
            methodContext.MethodCode = MethodCode_Get;

            // With forUpdate, the lock constraint is added ahead of the existence check.
            if (forUpdate) {
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }

            methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));

            result = (BusinessEntityWithLockResult<BEFeeClass>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error) {
                return result;
            }

            // Target is the context's Source, which the context's Retrieve sets from the first
            // selected row. ExclusiveRecord hands the context's lock record back to the caller.
            result.Target = (BEFeeClass)methodContext.Source;
            result.ExclusiveRecord = methodContext.ExclusiveRecord;

            return result;
        }

        #endregion

        #endregion
    }
}
