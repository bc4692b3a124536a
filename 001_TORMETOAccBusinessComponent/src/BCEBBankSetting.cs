/*
 * Carries out create, modify, erase, find, get, count and a bank-account-wide erase on the EB bank
 * setting master. Every method follows the same path: it builds a result object, wraps it in a
 * BCEBBankSettingMethodContext, and sets the target, condition or id and the method code. It then
 * adds constraint objects and calls CheckConstraints, returning early on error, and only then
 * calls the data access layer. Create and Modify take the "BankAccount" sync lock before the check
 * and turn named database unique and foreign-key violations into constraint errors. The writes
 * that go through ConstraintBeginLock or ConstraintBeginAllLocks release the context lock after
 * the database call.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 入出金口座設定マスタを操作します。
	/// </summary>
	[ExceptionContext("入出金口座設定", "BCEBB",ServerLayerType.BusinessComponent)]
	[LoggingContext]
	[SessionContext(SessionMode.Required)]
	[OperationLogContext]
    public class BCEBBankSetting : ContextBoundObject,
        IBCEBBankSettingInternal, IBCEBBankSetting
	{
		// エラー共通情報
		internal const string Info = "入出金口座設定";						//【固定値】機能名
		/// <summary>
		/// Serves as the prefix of every method code below and also appears in the ExceptionContext
		/// attribute on the class.
		/// </summary>
		internal const string ErrCode = "BCEBB";							//【固定値】機能コード

		// 業務エラーコード
		internal const string ExpErrCode = "900";					//【固定値】システムエラーコード
		
		// メソッド共通情報
		private const string MethodCode_Create = ErrCode + "010";			//登録メソッドのコード
		/// <summary>
		/// Each method code is ErrCode plus a three-digit suffix. For example, Modify gives
		/// "BCEBB020", and its MethodException attribute appends ExpErrCode to give "BCEBB020900".
		/// </summary>
		private const string MethodCode_Modify = ErrCode + "020";			//修正メソッドのコード
        private const string MethodCode_Erase = ErrCode + "030";            //削除メソッドのコード
        private const string MethodCode_Find = ErrCode + "050";				//条件指定取得メソッドのコード
		private const string MethodCode_Get = ErrCode + "060";				//入出金口座設定取得メソッドのコード
		private const string MethodCode_GetCount = ErrCode + "070";			//入出金口座設定件数取得メソッドのコード
        private const string MethodCode_BatchErase = ErrCode + "701";       //一括削除メソッドのコード

        /// <summary>
        /// These names are compared with the Constraint of caught database exceptions, so they must
        /// match the database constraint names exactly. Only the unique and foreign-key names are
        /// matched in the code shown.
        /// </summary>
        internal static class DbConstraints
        {
            public const string PK_EBBankSetting = "PK_EBBankSetting";
            public const string UK_EBBankSetting_EBBankInformation = "UK_EBBankSetting_EBBankInformation";
            public const string FK_EBBankSetting_BankAccountId = "FK_EBBankSetting_BankAccountId";
        }

		#region IBCEBBankSetting メンバ

		/// <summary>
		/// 入出金口座設定マスタを新規登録します。
		/// </summary>
		/// <param name="beEBBankSetting">入出金口座設定エンティティ</param>
		/// <returns>入出金口座設定エンティティ</returns>
		[MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		[OperationLogEntry(OperationLogType.Create, "入出金口座設定[@EBBankInformation]を作成")]
		public BusinessEntityResult<BEEBBankSetting> Create(BEEBBankSetting beEBBankSetting)
		{
            // The result is created before the context and handed to it, so errors recorded
            // through the context are reported on this same result object.
            BusinessEntityResult<BEEBBankSetting> methodResult = new BusinessEntityResult<BEEBBankSetting>();
            BCEBBankSettingMethodContext methodContext = new BCEBBankSettingMethodContext(methodResult);

            // ロジック実装フェーズで取得、使用するBusinessEntityを入力情報としてメソッドコンテキストに設定します。
            methodContext.Target = beEBBankSetting;

            methodContext.MethodCode = MethodCode_Create;

			// 制約入力情報を準備
			//  （特に, 妥当性制約、ユニーク制約、参照制約、親子制約、整合性制約で使用します）
			// メソッドコードをセットします。
			// 1.nullチェック
			// 2.入力仕様チェック
			methodContext.Constraints.Add(new ExceptionConstraintNotNull());
			// Create runs only the null and input-spec checks: there is no lock or existence
			// check, because no stored record is involved yet.
			methodContext.Constraints.Add(new ExceptionConstraintSpec());

            // Takes the shared "BankAccount" sync lock before the constraint check and the insert.
            // Modify takes the same lock; Erase does not.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("BankAccount");
            
            // CheckConstraints returns the base result type, so it is cast back to the generic
            // result to keep Target available.
            methodResult = (BusinessEntityResult<BEEBBankSetting>)methodContext.CheckConstraints();
            if (methodResult.Status == BusinessStatus.Error)
            {
                // 制約のチェックで多重処理が検出されたらリターンします
                return methodResult;
            }

			// 対象データベースに登録処理を行います。
			try
			{
				// Whatever the insert returns becomes the result Target.
				methodResult.Target = DAFactory.Instance.CreateDAEBBankSetting()
					.Insert(beEBBankSetting);
			}
			catch (DuplicateKeyConstraintException ex)
			{
				ConstraintUnique _CBUniqueErr = null;
				// Only a violation of the EBBankInformation unique key becomes constraint error
				// "009". Any other duplicate-key constraint is rethrown with its original stack by
				// the bare throw.
				switch (ex.Constraint)
				{
					case DbConstraints.UK_EBBankSetting_EBBankInformation:
						_CBUniqueErr = new ConstraintUnique("009",
							ErrorMessageConstraint.GetUniqueNameMessage4(Info));
                        break;
					default:
						throw;
				}
				// SetConstraintError records the error on the context's result and returns it, so
				// the caller gets an error result instead of an exception.
				return (BusinessEntityResult<BEEBBankSetting>)methodContext.SetConstraintError(_CBUniqueErr);
			}
			catch (ReferenceConstraintException ex)
			{
				ConstraintReferenceTo _CBReferenceToErr = null;
				switch (ex.Constraint)
				{
					// A foreign-key failure on BankAccountId becomes error "007", naming the bank
					// account master as the missing reference. Other reference constraints are
					// rethrown.
					case DbConstraints.FK_EBBankSetting_BankAccountId:
						_CBReferenceToErr = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, BEBankAccount.MasterName));
						break;
					default:
						throw;
				}
				return (BusinessEntityResult<BEEBBankSetting>)methodContext.SetConstraintError(_CBReferenceToErr);
			}
			// Fills the @EBBankInformation placeholder in the OperationLogEntry template. Line
			// breaks are replaced by spaces, so a two-line value "A", "B" is logged as "A B".
			CallContextAccessor.GetBPContext().SetOpLogSummary(
				"@EBBankInformation",
                beEBBankSetting.EBBankInformation.Replace(Environment.NewLine," "));
			return methodResult;
		}

		/// <summary>
		/// 入出金口座設定マスタを更新します。
		/// </summary>
		/// <param name="beEBBankSetting">入出金口座設定エンティティ</param>
		/// <returns>入出金口座設定エンティティ</returns>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		[OperationLogEntry(OperationLogType.Modify, "入出金口座設定[@EBBankInformation]を修正")]
        public BusinessEntityResult<BEEBBankSetting> Modify(BEEBBankSetting beEBBankSetting)
        {
            BusinessEntityResult<BEEBBankSetting> methodResult = new BusinessEntityResult<BEEBBankSetting>();
            BCEBBankSettingMethodContext methodContext = new BCEBBankSettingMethodContext(methodResult);

            // ロジック実装フェーズで取得、使用するBusinessEntityを入力情報としてメソッドコンテキストに設定します。
            methodContext.Target = beEBBankSetting;

            methodContext.MethodCode = MethodCode_Modify;

			// 制約入力情報を準備
			//  （特に, 妥当性制約、ユニーク制約、参照制約、親子制約、整合性制約で使用します）
			// メソッドコードをセットします。
			// 1.nullチェック
			// 2.入力仕様チェック
			// 3.ロックチェック
			// 4.存在チェック
			methodContext.Constraints.Add(new ExceptionConstraintNotNull());
			methodContext.Constraints.Add(new ExceptionConstraintSpec());
			// Modify adds a lock, an existence check (built with true here, false in Get) and the
			// update check "004" after the null and spec checks. They are listed in the order the
			// numbered comment above gives.
			methodContext.Constraints.Add(new ConstraintBeginLock());
			methodContext.Constraints.Add(new ConstraintExist(
				true, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));
			methodContext.Constraints.Add(new ConstraintUpdate("004",
				ErrorMessageConstraint.GetUpdateMessage1(Info)));

            // The "BankAccount" lock is taken after the constraints are registered but before
            // CheckConstraints runs them.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("BankAccount");

            methodResult = (BusinessEntityResult<BEEBBankSetting>)methodContext.CheckConstraints();
			if (methodResult.Status == BusinessStatus.Error)
			{
				// 制約のチェックで多重処理が検出されたらリターンします
				return methodResult;
			}

			// 対象データベースの更新処理を行います。
			try
			{
				int intRecordsAffected = 0;
				// The updated entity returned by data access replaces the result Target; the
				// affected-row count is written to a local.
				methodResult.Target = DAFactory.Instance.CreateDAEBBankSetting()
                    .Update(beEBBankSetting, out intRecordsAffected);
			}
			catch (DuplicateKeyConstraintException ex)
			{
				ConstraintUnique _CBUniqueErr = null;
				switch (ex.Constraint)
				{
					case DbConstraints.UK_EBBankSetting_EBBankInformation:
						_CBUniqueErr = new ConstraintUnique("009",
							ErrorMessageConstraint.GetUniqueNameMessage4(BCEBBankSetting.Info));
                        break;
					default:
						throw;
				}
				return (BusinessEntityResult<BEEBBankSetting>)methodContext.SetConstraintError(_CBUniqueErr);
			}
			catch (ReferenceConstraintException ex)
			{
				ConstraintReferenceTo _CBReferenceToErr = null;
				switch (ex.Constraint)
				{
					case DbConstraints.FK_EBBankSetting_BankAccountId:
						_CBReferenceToErr = new ConstraintReferenceTo("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, BEBankAccount.MasterName));
						break;
					default:
						throw;
				}
				return (BusinessEntityResult<BEEBBankSetting>)methodContext.SetConstraintError(_CBReferenceToErr);
			}

			// Reached only when the update finished without a mapped constraint error. It releases
			// the lock that ConstraintBeginLock took during the check.
			methodContext.Unlock();
			CallContextAccessor.GetBPContext().SetOpLogSummary(
				"@EBBankInformation",
				beEBBankSetting.EBBankInformation.Replace(Environment.NewLine," "));
			return methodResult;
		}

		/// <summary>
		/// 入出金口座設定マスタを削除します。
		/// </summary>
		/// <param name="beEBBankSetting">入出金口座設定エンティティ</param>
		[MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		[OperationLogEntry(OperationLogType.Erase, "入出金口座設定[@EBBankInformation]を削除")]
        public BusinessResult Erase(BEEBBankSetting beEBBankSetting)
        {
            BusinessResult methodResult = new BusinessResult();
            BCEBBankSettingMethodContext methodContext = new BCEBBankSettingMethodContext(methodResult);

            // ロジック実装フェーズで取得、使用するBusinessEntityを入力情報としてメソッドコンテキストに設定します。
            methodContext.Target = beEBBankSetting;

            methodContext.MethodCode = MethodCode_Erase;

			// 制約入力情報を準備
			//  （特に, 妥当性制約、ユニーク制約、参照制約、親子制約、整合性制約で使用します）
			// メソッドコードをセットします。
			// 1.nullチェック
			// 2.入力仕様チェック
			// 3.ロックチェック
			// 4.存在チェック
			methodContext.Constraints.Add(new ExceptionConstraintNotNull());
			methodContext.Constraints.Add(new ExceptionConstraintSpec());
			methodContext.Constraints.Add(new ConstraintBeginLock());
			methodContext.Constraints.Add(new ConstraintExist(
				true, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));
			methodContext.Constraints.Add(new ConstraintUpdate("004",
				ErrorMessageConstraint.GetUpdateMessage1(Info)));

            // Erase uses the plain BusinessResult, so no cast is needed here.
            methodResult = methodContext.CheckConstraints();
			if (methodResult.Status == BusinessStatus.Error)
			{
				// 制約のチェックで多重処理が検出されたらリターンします
				return methodResult;
			}

			// 対象データベースの更新処理を行います。
			DAFactory.Instance.CreateDAEBBankSetting()
				.Delete(beEBBankSetting);

			methodContext.Unlock();

			// The log summary reads EBBankInformation from the context's Source rather than from
			// the input entity.
			BEEBBankSetting entity = methodContext.Source as BEEBBankSetting;
			CallContextAccessor.GetBPContext().SetOpLogSummary(
				"@EBBankInformation",
				entity.EBBankInformation.Replace(Environment.NewLine," "));
			return methodResult;
		}

		/// <summary>
		/// 入出金口座設定マスタを検索条件に従って取得します。
		/// </summary>
		/// <param name="beCondition">入出金口座設定取得条件</param>
		/// <returns>入出金口座設定取得結果</returns>
		[MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
		[TransactionSupport(TransactionMode.RequiresNew)]
		public BusinessEntityResult<List<BEEBBankSetting>> Find(BEEBBankSettingCondition beCondition)
		{
			BusinessEntityResult<List<BEEBBankSetting>> result =
				new BusinessEntityResult<List<BEEBBankSetting>>();
            BCMethodContext methodContext = new BCEBBankSettingMethodContext(result);

            // ロジック実装フェーズで取得、使用する検索条件を入力情報としてメソッドコンテキストに設定します。
            methodContext.Condition = beCondition;

            methodContext.MethodCode = MethodCode_Find;

			// 制約入力情報を準備
			//  （特に, 妥当性制約、ユニーク制約、参照制約、親子制約、整合性制約で使用します）
			// メソッドコードをセットします。
			// 1.検索条件チェック
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            // Only the condition spec is checked before selecting.
            result = (BusinessEntityResult<List<BEEBBankSetting>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                // 制約のチェックで多重処理が検出されたらリターンします
                return result;
            }

            // Uses the Select overload without forUpdate, so the rows are read without the update
            // flag that Retrieve passes.
            result.Target = DAFactory.Instance.CreateDAEBBankSetting()
                                .Select(beCondition);
            return result;
        }

		/// <summary>
		/// 入出金口座設定マスタを1件取得します。
		/// </summary>
		/// <param name="id">ID</param>
		/// <param name="forUpdate">排他ロックの使用有無を指定します</param>
		/// <returns>入出金口座設定エンティティ</returns>
		[MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_Get + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		public BusinessEntityWithLockResult<BEEBBankSetting> Get(int id, bool forUpdate)
		{
            BusinessEntityWithLockResult<BEEBBankSetting> methodResult = new BusinessEntityWithLockResult<BEEBBankSetting>();
            BCEBBankSettingMethodContext methodContext = new BCEBBankSettingMethodContext(methodResult);

            // ロジック実装フェーズで取得、使用するBusinessEntityのIdを入力情報としてメソッドコンテキストに設定します。
            methodContext.TargetId = id;

            methodContext.MethodCode = MethodCode_Get;

			// 制約入力情報を準備
			//  （特に, 妥当性制約、ユニーク制約、参照制約、親子制約、整合性制約で使用します）
			// メソッドコードをセットします。
			// 1.ロックチェック
			// 2.存在チェック
			if (forUpdate)
			{
				methodContext.Constraints.Add(new ConstraintBeginLock());
			}
			// The existence check is built with false here, against true in Modify and Erase.
			methodContext.Constraints.Add(new ConstraintExist(
				false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));

            methodResult = (BusinessEntityWithLockResult<BEEBBankSetting>)methodContext.CheckConstraints();
            if (methodResult.Status == BusinessStatus.Error)
            {
                // 制約のチェックで多重処理が検出されたらリターンします
                return methodResult;
            }

			// 対象データベースの取得処理を行います。
			methodResult.Target = methodContext.Source as BEEBBankSetting;
			// Hands the exclusive-lock record gathered by the context back to the caller together
			// with the entity.
			methodResult.ExclusiveRecord = methodContext.ExclusiveRecord;

			// 取得した内容をBusinessResultに設定する。
			return methodResult;
		}

        /// <summary>
        /// 入出金口座設定マスタを検索条件に従って件数を取得します。
        /// </summary>
        /// <param name="beCondition">入出金口座設定取得条件</param>
        /// <returns>件数</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        public BusinessIntResult GetCount(BEEBBankSettingCondition beCondition)
        {
            BusinessIntResult result = new BusinessIntResult();
            BCMethodContext methodContext = new BCEBBankSettingMethodContext(result);

            // ロジック実装フェーズで取得、使用する検索条件を入力情報としてメソッドコンテキストに設定します。
            methodContext.Condition = beCondition;

            methodContext.MethodCode = MethodCode_GetCount;

            // 制約入力情報を準備
            //  （特に, 妥当性制約、ユニーク制約、参照制約、親子制約、整合性制約で使用します）
            // メソッドコードをセットします。
            // 1.検索条件チェック
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            // Like Find, this checks only the condition spec and then fills BusinessValue with
            // SelectCount for the same condition.
            result = (BusinessIntResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                // 制約のチェックで多重処理が検出されたらリターンします
                return result;
            }

            // 対象データベースの件数取得処理を行います。
            result.BusinessValue = DAFactory.Instance.CreateDAEBBankSetting()
                .SelectCount(beCondition);

            // 取得した内容をBusinessResultに設定する。
            return result;
        }

        #endregion

        #region IBCEBBankSettingInternal メンバ

        /// <summary>
        /// 銀行口座に関連する入出金口座設定を一括削除します。
        /// </summary>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_BatchErase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCEBBankSettingInternal.BatchErase_Internal(int bankAccountId)
        {
            // Deletes every setting tied to one bank account. There is no target entity, so no
            // null, spec or existence checks run before the delete.
            AccBusinessResult methodResult = new AccBusinessResult();
            BCMethodContext methodContext = new BCEBBankSettingMethodContext(methodResult);

            methodContext.MethodCode = MethodCode_Erase;

            // ConstraintBeginAllLocks is the only constraint here, so a lock conflict is the only
            // failure this method reports.
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                // On a lock conflict the holder of the exclusive lock is copied onto the result
                // before returning, and nothing is deleted.
                methodResult.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return methodResult;
            }

            // Removes all rows for bankAccountId in one data access call, then releases the locks.
            DAFactory.Instance.CreateDAEBBankSetting()
                .DeleteForBankAccount(bankAccountId);

            methodContext.Unlock();

            return methodResult;
        }

        #endregion
	}
}
