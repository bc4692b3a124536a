/*
 * Applies create, modify, erase, lookup, count, code-change, bulk-create and annual-update
 * operations to BEHs records, each behind constraint checks and data-access calls. Every public
 * method builds a BCHsMethodContext around its result object, adds IBusinessConstraint checks in
 * order, runs CheckConstraints, and returns at once if the status is Error. Only after that does
 * it call the DAHs data-access object from DAFactory. Methods that change a single record add
 * ConstraintBeginLock, then ConstraintExist and ConstraintUpdate, and call mc.Unlock after the
 * write. Unique-key violations on the partner code are turned into "001" constraint errors, and
 * operation-log placeholders are filled through the BP context.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// BCHs の概要説明です。
	/// </summary>
	[
	ExceptionContext("本社支社情報", "BCHSI", ServerLayerType.BusinessComponent), 
	LoggingContext, 
	SessionContext, 
	OperationLogContext
	]
	public class BCHs : ContextBoundObject, IBCHsInternal, IBCHs
	{
		#region 定数定義

		/// <summary>
		/// Entity name used in not-null, not-exist and update messages. ErrCode holds the same
		/// literal that the ExceptionContext attribute on the class receives.
		/// </summary>
		internal const string Info = "本社支社情報";
		internal const string ErrCode = "BCHSI";

		/// <summary>
		/// Suffix appended to each method code in the MethodException attributes. For example,
		/// MethodCode_Create plus ExpErrCode gives "BCHSI010900".
		/// </summary>
		internal const string ExpErrCode = "900";

		/// <summary>
		/// Eight-character method codes, one per operation. Each is stored in mc.MethodCode and
		/// also forms the prefix of its MethodException error code.
		/// </summary>
		private const string MethodCode_Create			= "BCHSI010";
		private const string MethodCode_Modify			= "BCHSI020";
		private const string MethodCode_Erase			= "BCHSI030";
		private const string MethodCode_Find			= "BCHSI050";
		private const string MethodCode_Get				= "BCHSI060";
		private const string MethodCode_GetCount		= "BCHSI070";
		private const string MethodCode_ChangeCode		= "BCHSI040";
		private const string MethodCode_GetHsDataCreationTime	= "BCHSI354";
		private const string MethodCode_GetMaxHsDataCreationCount	= "BCHSI355";
		private const string MethodCode_ModifyOutputTimeCount	= "BCHSI518";
		private const string MethodCode_PrepareHsIntroduction = "BCHSI519";
		private const string MethodCode_BatchCreate		= "BCHSI601";
        // コマンドID:BCHS061 マスタ登録（年次更新-更新）
        private const string MethodCode_UpdateAnnual = "BCHSI951";
        #endregion

		#region 新規登録

		/// <summary>
		/// 新規登録
		/// </summary>
		/// <param name="beHs">本社支社情報エンティティオブジェクト</param>
		/// <returns>業務状態</returns>
		/// <exception cref="TormetoBCException"></exception>
		/// <exception cref="TormetoException"></exception>
		/// <exception cref="Exception"></exception>
		[
		MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode),
		TransactionSupport(TransactionMode.Required), 
		OperationLogEntry(OperationLogType.Create, "本社・支社情報[@PartnerCode @Comment]を作成")
		]
		public BusinessEntityResult<BEHs> Create(BEHs beHs)
		{
			BusinessEntityResult<BEHs>	result		= new BusinessEntityResult<BEHs>();
			// The context holds the result, the target entity and the constraint list for this
			// call. CheckConstraints and SetConstraintError both report back through it.
			var mc = new BCHsMethodContext(result);
			mc.Target = beHs;

			mc.MethodCode	= MethodCode_Create;

			//					place constraints
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage(Info)));
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintSpec());
			// The constraints run before any database work. If the status is Error, the result is
			// returned as-is, so a null or badly specified entity never reaches Insert.
			result = (BusinessEntityResult<BEHs>)(mc.CheckConstraints());

			if (result.Status == BusinessStatus.Error)
				return result;

			//					execute

			try
			{
				// The value returned by Insert becomes the result target, so callers see the
				// inserted record rather than the beHs they passed in.
				result.Target = DAFactory.Instance.CreateDAHs().Insert(beHs);
			}
			catch (DuplicateKeyConstraintException exp)
			{
				ConstraintUnique uniqueConstraint = null;
				// Only a violation of UK_PartnerCode is turned into a business error. Any other
				// constraint name falls to the default branch and rethrows.
				switch (exp.Constraint)
				{
					case BCHs.DbConstraints.UK_PartnerCode:
						uniqueConstraint = new ConstraintUnique("001",
							ErrorMessageConstraint.GetUniqueCodeMessage1(BCHs.Info, beHs));
						break;
					default:
						// Rethrowing with a bare throw keeps the original stack, and the exception
						// then reaches the MethodException handling declared on the method.
						throw;
				}
				// The duplicate code is reported as a "001" unique-constraint error on the result
				// instead of an exception.
				return (BusinessEntityResult<BEHs>)mc.SetConstraintError(uniqueConstraint);
			}
			// 操作履歴サマリー設定
			var bpContext = CallContextAccessor.GetBPContext();
			// These values fill the @PartnerCode and @Comment placeholders in the
			// OperationLogEntry template above. They are set only after a successful insert.
			bpContext.SetOpLogSummary("@PartnerCode", beHs.PartnerCode);
			bpContext.SetOpLogSummary("@Comment", beHs.Comment);

			return result;
		}

		#endregion

		#region 修正

		/// <summary>
		/// 修正
		/// </summary>
		/// <param name="beHs">本社支社情報エンティティオブジェクト</param>
		/// <returns>業務状態</returns>
		/// <exception cref="TormetoBCException"></exception>
		/// <exception cref="TormetoException"></exception>
		/// <exception cref="Exception"></exception>
		[
		MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode),
		TransactionSupport(TransactionMode.Required), 
		OperationLogEntry(OperationLogType.Modify, "本社・支社情報[@PartnerCode @Comment]を修正")
		]
		public BusinessEntityResult<BEHs> Modify(BEHs beHs)
		{
			BusinessEntityResult<BEHs>	result		= new BusinessEntityResult<BEHs>();
			var mc = new BCHsMethodContext(result);
			mc.Target = beHs;

			mc.MethodCode	= MethodCode_Modify;

			//					place constraints
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage(Info)));
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintSpec());
			// The lock is added before ConstraintExist and ConstraintUpdate, so the existence and
			// update checks run while the lock is held.
			mc.Constraints.Add(new ConstraintBeginLock());
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ConstraintExist(true,"003",ErrorMessageConstraint.GetNotExistMessage3(BCHs.Info, beHs)));
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ConstraintUpdate("004",ErrorMessageConstraint.GetUpdateMessage3(BCHs.Info, beHs)));
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintCode());

			// These three checks compare the incoming Target with mc.Source and throw if Source is
			// null. Get shows that mc.Source holds the stored record once ConstraintExist has run,
			// so these checks must stay after it. Together they stop Modify from changing the
			// introduction time, the creation time or the creation count.
			mc.Constraints.Add(new ExceptionConstraintHsNotChangeIntroductionTime());
			mc.Constraints.Add(new ExceptionConstraintHsNotChangeCreationTime());
			mc.Constraints.Add(new ExceptionConstraintHsNotChangeCreationCount());

			result = (BusinessEntityResult<BEHs>)(mc.CheckConstraints());

			if (result.Status == BusinessStatus.Error)
				return result;

			//					execute
            int rowCount = 0;
            // rowCount is passed by ref for DAHs.Update to fill, but this method does not read it
            // afterwards.
            result.Target = (DAFactory.Instance.CreateDAHs()).Update(beHs, ref rowCount);

			// ロック解除
			mc.Unlock();

			// 操作履歴サマリー設定
			var bpContext = CallContextAccessor.GetBPContext();
			bpContext.SetOpLogSummary("@PartnerCode", beHs.PartnerCode);
			bpContext.SetOpLogSummary("@Comment", beHs.Comment);

			return result;
		}

		#endregion

		#region 削除

		/// <summary>
		/// 削除
		/// </summary>
		/// <param name="beHs">本社支社情報エンティティオブジェクト</param>
		/// <returns>業務状態</returns>
		/// <exception cref="TormetoBCException"></exception>
		/// <exception cref="TormetoException"></exception>
		/// <exception cref="Exception"></exception>
		[
		MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode),
		TransactionSupport(TransactionMode.Required), 
		OperationLogEntry(OperationLogType.Erase, "本社・支社情報[@PartnerCode @Comment]を削除")
		]
		public BusinessResult Erase(BEHs beHs)
		{
			BusinessResult result		= new BusinessResult();
			var mc = new BCHsMethodContext(result);
			mc.Target = beHs;

			mc.MethodCode	= MethodCode_Erase;

			//place constraints
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage(Info)));
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintSpec());
			// Erase takes the same lock, existence and update checks as Modify, but none of the
			// checks that guard unchanged fields.
			mc.Constraints.Add(new ConstraintBeginLock());
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ConstraintExist(true,"003",ErrorMessageConstraint.GetNotExistMessage3(BCHs.Info, beHs)));
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ConstraintUpdate("004",ErrorMessageConstraint.GetUpdateMessage3(BCHs.Info, beHs)));
			result = mc.CheckConstraints();

			if (result.Status == BusinessStatus.Error)
				return result;

			//分散データ伝票リンク情報更新処理
			AccBusinessResult businessResult = BCFactory.Instance.CreateBCHsJournalHeaderLinkInfoInternal().ModifyEntry_Internal(beHs.Id);
			// Each step below clears this record's Id from one dependent area through that area's
			// internal component, in a fixed order. The first step that reports Error stops the
			// method before the record itself is deleted.
			if (businessResult.Status == BusinessStatus.Error)
			{
				// Code "002" marks a lock conflict. The message names the dependent area, the name
				// of the user in businessResult.ExclusiveLockUser (looked up through the
				// system-user component), the entity and the verb "削除".
				mc.SetConstraintError("002",
					ErrorMessageConstraint.GetLockMessage4("分散データ伝票リンク情報",
						BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(businessResult.ExclusiveLockUser),
						BCHs.Info, "削除"));
				// The failing sub-result is attached so callers can inspect the dependent
				// component's own error details.
				result.InnerResult = businessResult;
				return result;
			}

			//勘定科目更新処理
			businessResult = BCFactory.Instance.CreateBCKmkInternal().ClearHsID_Internal(beHs.Id);
			if (businessResult.Status == BusinessStatus.Error)
			{
				mc.SetConstraintError("002",
					ErrorMessageConstraint.GetLockMessage4("勘定科目",
						BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(businessResult.ExclusiveLockUser),
						BCHs.Info, "削除"));
				result.InnerResult = businessResult;
				return result;
			}
			//補助科目更新処理
			businessResult = BCFactory.Instance.CreateBCHojoInternal().ClearHsID_Internal(beHs.Id);
			if (businessResult.Status == BusinessStatus.Error)
			{
				mc.SetConstraintError("002",
					ErrorMessageConstraint.GetLockMessage4("補助科目",
						BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(businessResult.ExclusiveLockUser),
						BCHs.Info, "削除"));
				result.InnerResult = businessResult;
				return result;
			}

			//部門更新処理
			businessResult = BCFactory.Instance.CreateBCBuInternal().ClearHsID_Internal(beHs.Id);
			// The same check-and-return pattern repeats for departments, journals, daily data,
			// budgets, bank accounts, transfer destinations and budget classes. Adding a new
			// dependent area means inserting another block of this shape before Delete.
			if (businessResult.Status == BusinessStatus.Error)
			{
				mc.SetConstraintError("002",
					ErrorMessageConstraint.GetLockMessage4("部門",
						BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(businessResult.ExclusiveLockUser),
						BCHs.Info, "削除"));
				result.InnerResult = businessResult;
				return result;
			}

			//仕訳更新処理
			businessResult = BCFactory.Instance.CreateBCJournalInternal().ClearHsID_Internal(beHs.Id);
			if (businessResult.Status == BusinessStatus.Error)
			{
				mc.SetConstraintError("002",
					ErrorMessageConstraint.GetLockMessage4("仕訳",
						BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(businessResult.ExclusiveLockUser),
						BCHs.Info, "削除"));
				result.InnerResult = businessResult;
				return result;
			}

			//日次発生データ
			businessResult = BCFactory.Instance.CreateBCDateZanInternal().ClearHsID_Internal(beHs.Id);
			if (businessResult.Status == BusinessStatus.Error)
			{
				mc.SetConstraintError("002",
					ErrorMessageConstraint.GetLockMessage4("日次発生データ",
						BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(businessResult.ExclusiveLockUser),
						BCHs.Info, "削除"));
				result.InnerResult = businessResult;
				return result;
			}

			//予算データ
			businessResult = BCFactory.Instance.CreateBCBudgetInternal().ClearHsID_Internal(beHs.Id);
			if (businessResult.Status == BusinessStatus.Error)
			{
				mc.SetConstraintError("002",
					ErrorMessageConstraint.GetLockMessage4("予算データ",
						BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(businessResult.ExclusiveLockUser),
						BCHs.Info, "削除"));
				result.InnerResult = businessResult;
				return result;
			}

			//銀行口座
			businessResult = BCFactory.Instance.CreateBCBankInternal().ClearHsID_Internal(beHs.Id);
			if (businessResult.Status == BusinessStatus.Error)
			{
				mc.SetConstraintError("002",
					ErrorMessageConstraint.GetLockMessage4(BEBankAccount.MasterName,
						BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(businessResult.ExclusiveLockUser),
						BCHs.Info, "削除"));
				result.InnerResult = businessResult;
				return result;
			}

			//振込先
			businessResult = BCFactory.Instance.CreateBCBankTransferInternal().ClearHsID_Internal(beHs.Id);
			if (businessResult.Status == BusinessStatus.Error)
			{
				mc.SetConstraintError("002",
					ErrorMessageConstraint.GetLockMessage4("振込先",
						BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(businessResult.ExclusiveLockUser),
						BCHs.Info, "削除"));
				result.InnerResult = businessResult;
				return result;
			}

			//予算区分
			businessResult = BCFactory.Instance.CreateBCBudgetClassInternal().ClearHsID_Internal(beHs.Id);
			if (businessResult.Status == BusinessStatus.Error)
			{
				mc.SetConstraintError("002",
					ErrorMessageConstraint.GetLockMessage4("予算区分",
						BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(businessResult.ExclusiveLockUser),
						BCHs.Info, "削除"));
				result.InnerResult = businessResult;
				return result;
			}

			// The row is deleted only after every dependent area has had this Id cleared without
			// error.
			DAFactory.Instance.CreateDAHs().Delete(beHs);

			// ロック解除
			mc.Unlock();

			// 操作履歴サマリー設定
			var bpContext = CallContextAccessor.GetBPContext();
			bpContext.SetOpLogSummary("@PartnerCode", beHs.PartnerCode);
			bpContext.SetOpLogSummary("@Comment", beHs.Comment);

			return result;
		}

		#endregion

		#region 検索

		/// <summary>
		/// 本社支社情報エンティティ列取得メソッド
		/// </summary>
		/// <param name="beCondition">検索条件</param>
		/// <returns>エンティティコレクション(check: BusinessStatus)</returns>
		[
		MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode),
		TransactionSupport(TransactionMode.Required)
		]
		public BusinessEntityResult<List<BEHs>>	Find(BEHsCondition beCondition)
		{
			BusinessEntityResult<List<BEHs>>	result = new BusinessEntityResult<List<BEHs>>();

			var mc = new BCHsMethodContext(result);
			mc.Condition	= beCondition;

			mc.MethodCode	= MethodCode_Find;
			// Find validates only the search condition. It takes no lock and runs no existence
			// check.
			mc.Constraints.Add(new ExceptionConstraintConditionSpec());
			result = (BusinessEntityResult<List<BEHs>>)mc.CheckConstraints();

			if (result.Status == BusinessStatus.Error)
				return result;

			// The list returned by Select becomes the result target directly.
			result.Target = (DAFactory.Instance.CreateDAHs()).Select(beCondition);

			return result;
		}

		#endregion

		#region 取得

		/// <summary>
		/// 本社支社情報取得メソッド
		/// </summary>
		/// <param name="id">本社支社情報コード</param>
		/// <param name="forUpdate">UPDATEモードか否か</param>
		/// <returns>エンティティ（check: Empty, BusinessStatus）</returns>
		[
		MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode),
		TransactionSupport(TransactionMode.Required)
		]
		public BusinessEntityWithLockResult<BEHs> Get(int id, bool forUpdate)
		{
			BusinessEntityWithLockResult<BEHs> result = new BusinessEntityWithLockResult<BEHs>();
			var mc = new BCHsMethodContext(result);
			mc.TargetId		= id;
			mc.MethodCode	= MethodCode_Get;
			// With forUpdate set, a lock is taken before the existence check, and the lock record
			// is returned in ExclusiveRecord. Without it, the record is only read.
			if (forUpdate)
				mc.Constraints.Add(new ConstraintBeginLock());
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ConstraintExist(false,"003",ErrorMessageConstraint.GetNotExistMessage1(BCHs.Info)));
			result = (BusinessEntityWithLockResult<BEHs>)(mc.CheckConstraints());

			if (result.Status == BusinessStatus.Error)
				return result;

			// The entity returned is mc.Source, the record loaded while the constraints ran, not a
			// second database read.
			result.Target = mc.Source;
			// ExclusiveRecord comes from the context, so callers that asked for an update lock
			// receive the lock details along with the entity.
			result.ExclusiveRecord = mc.ExclusiveRecord;

			return result;
		}

		#endregion

		#region 件数取得

		/// <summary>
		/// 本社支社情報件数取得メソッド
		/// </summary>
		/// <param name="beCondition">検索条件</param>
		/// <returns>検索件数(check: BusinessStatus)</returns>
		[
		MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode),
		TransactionSupport(TransactionMode.Required)
		]
		public BusinessIntResult GetCount(BEHsCondition beCondition)
		{
			BusinessIntResult	result		= new BusinessIntResult();
			BCMethodContext mc = new BCHsMethodContext(result);
			mc.Condition	= beCondition;

			mc.MethodCode	= MethodCode_GetCount;
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintConditionSpec());
			result = (BusinessIntResult)(mc.CheckConstraints());

			if (result.Status == BusinessStatus.Error)
				return result;

			// The count from SelectCount is returned as BusinessValue. Target is not used for this
			// result type.
			result.BusinessValue = (DAFactory.Instance.CreateDAHs()).SelectCount(beCondition);

			return result;
		}

		#endregion

		#region コード変更

		/// <summary>
		/// コードチェンジ
		/// </summary>
		/// <param name="beHs">本社支社情報を含んだエンティティオブジェクト</param>
		/// <returns>業務状態</returns>
		/// <exception cref="TormetoBCException"></exception>
		/// <exception cref="TormetoException"></exception>
		/// <exception cref="Exception"></exception>
		[
		MethodException(ExceptionVerbType.ChangeCode, ErrCode = MethodCode_ChangeCode + ExpErrCode),
		OperationLogEntry(OperationLogType.ChangeCode, "本社・支社情報[@OldPartnerCode @OldComment]を[@PartnerCode]にコード変更"), 
		TransactionSupport(TransactionMode.Required)
		]
		public BusinessEntityResult<BEHs> ChangeCode(BEHs beHs)
		{
			BusinessEntityResult<BEHs>	result		= new BusinessEntityResult<BEHs>();
			var mc = new BCHsMethodContext(result);
			mc.Target = beHs;

			mc.MethodCode	= MethodCode_ChangeCode;

			//place constraints
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage(Info)));
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintSpec());
			// ChangeCode locks and checks the record the same way Modify does, but it does not add
			// the checks that keep the introduction time, creation time and creation count
			// unchanged.
			mc.Constraints.Add(new ConstraintBeginLock());
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ConstraintExist(true,"003",ErrorMessageConstraint.GetNotExistMessage3(BCHs.Info, beHs)));
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ConstraintUpdate("004",ErrorMessageConstraint.GetUpdateMessage3(BCHs.Info, beHs)));
			result = (BusinessEntityResult<BEHs>)(mc.CheckConstraints());

			if (result.Status == BusinessStatus.Error)
				return result;

			//					execute

			try
			{
				int rowCount = 0;
				// A new partner code that is already in use raises DuplicateKeyConstraintException
				// here, which the catch below turns into a "001" error.
				result.Target = (DAFactory.Instance.CreateDAHs()).ChangeCode(beHs, ref rowCount);
			}
			catch (DuplicateKeyConstraintException exp)
			{
				ConstraintUnique uniqueConstraint = null;
				switch (exp.Constraint)
				{
					case BCHs.DbConstraints.UK_PartnerCode:
						// Unlike Create, this message takes the entity name from mc.MasterName
						// rather than BCHs.Info.
						uniqueConstraint = new ConstraintUnique("001",
							ErrorMessageConstraint.GetUniqueCodeMessage1(mc.MasterName, beHs));
						break;
					default:
						throw;
				}
				return (BusinessEntityResult<BEHs>)mc.SetConstraintError(uniqueConstraint);
			}

			// ロック解除
			mc.Unlock();

			// 操作履歴サマリー設定
			// コードチェンジでは更新前の値をサマリーに設定する
			var bpContext = CallContextAccessor.GetBPContext();
			// The old code must come from mc.Source, because beHs already carries the new code by
			// this point.
			bpContext.SetOpLogSummary("@OldPartnerCode", mc.Source.PartnerCode);
			bpContext.SetOpLogSummary("@OldComment", beHs.Comment);
			bpContext.SetOpLogSummary("@PartnerCode", beHs.PartnerCode);

			return result;
		}

		#endregion

		#region 分散データ作成時間

		/// <summary>
		/// 分散データ作成時間取得メソッド
		/// </summary>
		/// <returns>エンティティ（check: BusinessStatus）</returns>
		[
		MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_GetHsDataCreationTime + ExpErrCode),
		TransactionSupport(TransactionMode.Required)
		]
		public BusinessResult<DateTime> GetHsDataCreationTime()
		{
			// No constraints or locking are involved. The value from DAHs is wrapped as-is.
			return new BusinessResult<DateTime> { BusinessValue = DAFactory.Instance.CreateDAHs().GetHsDataCreationTime() };
		}

		#endregion

		#region 分散データ作成回数

		/// <summary>
		/// 分散データ作成回数取得メソッド
		/// </summary>
		/// <returns>エンティティ（check: BusinessStatus）</returns>
		[
		MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_GetMaxHsDataCreationCount + ExpErrCode),
		TransactionSupport(TransactionMode.Required)
		]
		public BusinessIntResult GetMaxHsDataCreationCount()
		{
			// Like the creation-time read, this has no constraints and returns the DAHs value
			// directly.
			return new BusinessIntResult { BusinessValue = DAFactory.Instance.CreateDAHs().GetMaxHsDataCreationCount() };
		}

		#endregion

		#region 分散データ作成時間・回数更新

		/// <summary>
		/// 分散データ作成時間・回数更新情報更新メソッド
		/// </summary>
		/// <returns>エンティティ（check: BusinessStatus）</returns>
		[
		MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ModifyOutputTimeCount + ExpErrCode),
		TransactionSupport(TransactionMode.Required)
		]
		public BusinessEntityResult<BEHs> ModifyOutputTimeCount(BEHs beHs)
		{
			BusinessEntityResult<BEHs> result = new BusinessEntityResult<BEHs>();

			var mc = new BCHsMethodContext(result);
			mc.Target = beHs;

			mc.MethodCode = MethodCode_ModifyOutputTimeCount;

			//place constraints
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintNotNull());
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintSpec());

			// The range check runs before the lock is taken, so a count outside the allowed range
			// is rejected without locking the record.
			mc.Constraints.Add(new ExceptionConstraintHsCreationCountRange());

			mc.Constraints.Add(new ConstraintBeginLock());
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(BCHs.Info, beHs)));
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(BCHs.Info, beHs)));

			result = (BusinessEntityResult<BEHs>)(mc.CheckConstraints());

			if (result.Status == BusinessStatus.Error)
				return result;

			// The update starts from a clone of the stored record, and only CreationCount and
			// CreationTime are copied from beHs. Any other field the caller changed is ignored.
			// This method writes no operation-log summary.
			BEHs beHsForUpdate = mc.Source.Clone();
			beHsForUpdate.CreationCount = beHs.CreationCount;
			beHsForUpdate.CreationTime = beHs.CreationTime;

			int rowCount = 0;
			// The updated record returned by DAHs becomes the result target before the lock is
			// released.
			result.Target = DAFactory.Instance.CreateDAHs().Update(beHsForUpdate, ref rowCount);

			mc.Unlock();

			return result;
		}

		#endregion

		#region 導入時確定

		/// <summary>
		/// 導入時確定情報更新メソッド
		/// </summary>
		/// <param name="beHs">本社支社情報を含んだエンティティオブジェクト</param>
		/// <returns>エンティティ（check: BusinessStatus）</returns>
		[
		MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_PrepareHsIntroduction + ExpErrCode),
		OperationLogEntry(OperationLogType.Create, "[@PartnerCode @Commentの導入時確定]を実行"), 
		TransactionSupport(TransactionMode.Required)
		]
		public BusinessEntityResult<BEHs> PrepareHsIntroduction(BEHs beHs)
		{
			BusinessEntityResult<BEHs> result = new BusinessEntityResult<BEHs>();
			var mc = new BCHsMethodContext(result);
			mc.Target = beHs;

			mc.MethodCode = MethodCode_PrepareHsIntroduction;

			//place constraints
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintNotNull());
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintSpec());

			mc.Constraints.Add(new ConstraintBeginLock());
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(BCHs.Info, beHs)));
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(BCHs.Info, beHs)));

			result = (BusinessEntityResult<BEHs>)(mc.CheckConstraints());

			if (result.Status == BusinessStatus.Error)
				return result;

			// As in ModifyOutputTimeCount, only the fields set below are taken from the request or
			// the clock. Everything else comes from the stored record.
			BEHs beHsForUpdate = mc.Source.Clone();

			#region 導入時確定情報更新

			//作成回数
			beHsForUpdate.CreationCount = beHs.CreationCount;

			//日時
			DateTime now = DateTime.Now;
			// One DateTime.Now value is shared, so CreationTime, IntroductionTime and UpdateTime
			// always hold the same instant after this call.
			beHsForUpdate.CreationTime = now;
			beHsForUpdate.IntroductionTime = now;
			beHsForUpdate.UpdateTime = now;

			#endregion

			#region 分散データ伝票リンク情報の導入時確定処理

			//	分散データ伝票リンク情報を作成済みかどうか
			bool isHsDataCreated = mc.Source.CreationTime != DateTimeExtension.Empty;

			// isHsDataCreated is true when the stored record already has a CreationTime other than
			// DateTimeExtension.Empty. The check reads mc.Source because beHsForUpdate has already
			// been overwritten with now. The flag is passed with the Id to the journal-link
			// component before the record itself is updated.
			BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>> resultOfBC =
				BCFactory.Instance.CreateBCHsJournalHeaderLinkInfoInternal().PrepareHsIntroduction_Internal(beHsForUpdate.Id, isHsDataCreated);

			//	エラーの場合
			if (resultOfBC.Status == BusinessStatus.Error)
			{
				// Substring(8) drops the first eight characters, which is the length of the method
				// codes used here. An error code formed as an eight-character method code plus
				// "003" is reduced to "003". A code shorter than eight characters would make
				// Substring throw.
				mc.SetConstraintError(resultOfBC.ErrorCode.Substring(8), resultOfBC.ErrorMessage);
				result.InnerResult = resultOfBC;
				return result;
			}

			#endregion

			int rowCount = 0;
			// The record is written only after the journal-link step has succeeded.
			result.Target = DAFactory.Instance.CreateDAHs().Update(beHsForUpdate, ref rowCount);

			mc.Unlock();

			// 操作履歴サマリー設定
			var bpContext = CallContextAccessor.GetBPContext();
			// The summary uses beHsForUpdate, so it shows the stored partner code and comment, not
			// whatever the caller sent.
			bpContext.SetOpLogSummary("@PartnerCode", beHsForUpdate.PartnerCode);
			bpContext.SetOpLogSummary("@Comment", beHsForUpdate.Comment);

			return result;
		}

		#endregion

		#region 一括作成

		/// <summary>
		/// 一括作成処理
		/// </summary>
		/// <param name="beHsList">本社支社情報エンティティオブジェクト</param>
		/// <returns>業務状態</returns>
		[
		MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode),
		TransactionSupport(TransactionMode.Required)
		]
		public BusinessEntityResult<List<BEHs>> BatchCreate(List<BEHs> beHsList)
		{
			BusinessEntityResult<List<BEHs>> result = new BusinessEntityResult<List<BEHs>>();
			var mc = new BCHsMethodContext(result);
			// Targets holds the whole list, and the collection constraints below check it as a
			// whole and each element's spec.
			mc.Targets = beHsList;

			mc.MethodCode	= MethodCode_BatchCreate;

			//コンストレイント検証	
			//					place constraints
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintCollectionNotNull<BEHs>());
			mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintCollectionSpec<BEHs>());

			result = (BusinessEntityResult<List<BEHs>>)(mc.CheckConstraints());

			if (result.Status == BusinessStatus.Error)
				return result;

			//					execute

			try
			{
				int count;
				// BatchInsert fills count as an out value, but the method does not use it.
				result.Target = (DAFactory.Instance.CreateDAHs()).BatchInsert(beHsList, out count);
			}
			catch (DuplicateKeyConstraintException exp)
			{
				ConstraintUnique uniqueConstraint = null;
				switch (exp.Constraint)
				{
					case BCHs.DbConstraints.UK_PartnerCode:
						uniqueConstraint = new ConstraintUnique("001",
							ErrorMessageConstraint.GetUniqueCodeMessage2(mc.MasterName, "一括作成"));
						break;
					default:
						throw;
				}
				return (BusinessEntityResult<List<BEHs>>)mc.SetConstraintError(uniqueConstraint);
			}

			return result;

		}
        #endregion

        #region 年次更新時の値更新
        /// <summary>
        /// 年次更新時の値更新
        /// </summary>
        /// <param name="beHsList">本社支社情報エンティティオブジェクト</param>
        /// <returns>業務状態</returns>
        /// <exception cref="TormetoBCException"></exception>
        /// <exception cref="TormetoException"></exception>
        /// <exception cref="Exception"></exception>
        [
        MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateAnnual + ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
        BusinessEntityResult<List<BEHs>> IBCHsInternal.UpdateAnnual_Internal(List<BEHs> beHsList)
        {
            BusinessEntityResult<List<BEHs>> result = new BusinessEntityResult<List<BEHs>>();
            var mc = new BCHsMethodContext(result);
            // This is an explicit implementation of IBCHsInternal, so it can be called only
            // through that interface.
            mc.Targets = beHsList;

            mc.MethodCode = MethodCode_UpdateAnnual;

            //コンストレイント検証	
            //					place constraints
            mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintCollectionNotNull<BEHs>());
            mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintCollectionSpec<BEHs>());

            result = (BusinessEntityResult<List<BEHs>>)(mc.CheckConstraints());
            if (result.Status == BusinessStatus.Error)
                return result;

            // Only entries whose IntroductionTime is not DateTimeExtension.Empty are sent to
            // BatchUpdateHsIntroduction. The other entries pass through unchanged.
            var targetlist = beHsList.FindAll(target => target.IntroductionTime != DateTimeExtension.Empty);
            DAFactory.Instance.CreateDAHs().BatchUpdateHsIntroduction(targetlist);
            // The full input list is returned, including entries that were filtered out of the
            // update.
            result.Target = beHsList;
            return result;
        }

        #endregion

        #region トランザクションコンテキスト用定数
        /// <summary>
        /// Database constraint names, compared with DuplicateKeyConstraintException.Constraint in
        /// the catch blocks. PK_Hs is not matched anywhere in this file, so a violation of it is
        /// rethrown.
        /// </summary>
        internal static class DbConstraints
		{
			public const string PK_Hs = "PK_Hs";
			public const string UK_PartnerCode = "UK_PartnerCode";
		}

		#endregion		

		#region Integrateで使用するPrivateClass

		/// <summary>
		/// Throws TormetoBCException when Modify would change IntroductionTime. It throws
		/// TormetoArgumentException when the context is of the wrong type or when Target or Source
		/// is missing.
		/// </summary>
		internal sealed class ExceptionConstraintHsNotChangeIntroductionTime : IBusinessConstraint
		{
			private const string ErrorMessage = "更新時は導入日付時間を変更できません。";
			/// <summary>
			/// コンストレイント検証処理
			/// </summary>
			/// <param name="methodContext">BCMethodContextオブジェクト</param>
			public void Check(BCMethodContext methodContext)
			{
				var mc = methodContext as BCHsMethodContext;
				if (mc == null)
				{
					throw new TormetoArgumentException("BCHsMethodContext型のオブジェクト参照が渡されませんでした。");
				}
				if (mc.Target == null)
				{
					throw new TormetoArgumentException("Targetがnullのオブジェクト参照が渡されました。");
				}
				if (mc.Source == null)
				{
					throw new TormetoArgumentException("Sourceがnullのオブジェクト参照が渡されました。");
				}

				// The times are compared exactly, so a difference of even one tick is rejected.
				if (mc.Source.IntroductionTime != mc.Target.IntroductionTime)
				{
					throw new TormetoBCException(ErrorMessage);
				}
			}
		}

		/// <summary>
		/// Rejects a change to CreationTime during Modify, allowing a small tolerance.
		/// </summary>
		internal sealed class ExceptionConstraintHsNotChangeCreationTime : IBusinessConstraint
		{
			private const string ErrorMessage = "更新時は分散データ作成時間を変更できません。";
			/// <summary>
			/// コンストレイント検証処理
			/// </summary>
			/// <param name="methodContext">BCMethodContextオブジェクト</param>
			public void Check(BCMethodContext methodContext)
			{
				var mc = methodContext as BCHsMethodContext;
				if (mc == null)
				{
					throw new TormetoArgumentException("BCHsMethodContext型のオブジェクト参照が渡されませんでした。");
				}
				if (mc.Target == null)
				{
					throw new TormetoArgumentException("Targetがnullのオブジェクト参照が渡されました。");
				}
				if (mc.Source == null)
				{
					throw new TormetoArgumentException("Sourceがnullのオブジェクト参照が渡されました。");
				}

				TimeSpan span = mc.Target.CreationTime - mc.Source.CreationTime;
				// The absolute difference must not exceed 50 milliseconds. Stored 10:00:00.000
				// against sent 10:00:00.040 gives 40 ms and passes. Sent 09:59:59.940 gives −60
				// ms, which becomes 60 ms and throws.
				if (50d < Math.Abs(span.TotalMilliseconds))
				{
					throw new TormetoBCException(ErrorMessage);
				}
			}
		}

		/// <summary>
		/// Rejects a change to CreationCount during Modify, using the same guards as the two checks
		/// above.
		/// </summary>
		internal sealed class ExceptionConstraintHsNotChangeCreationCount : IBusinessConstraint
		{
			private const string ErrorMessage = "更新時は分散データ作成回数を変更できません。";
			/// <summary>
			/// コンストレイント検証処理
			/// </summary>
			/// <param name="methodContext">BCMethodContextオブジェクト</param>
			public void Check(BCMethodContext methodContext)
			{
				var mc = methodContext as BCHsMethodContext;
				if (mc == null)
				{
					throw new TormetoArgumentException("BCHsMethodContext型のオブジェクト参照が渡されませんでした。");
				}
				if (mc.Target == null)
				{
					throw new TormetoArgumentException("Targetがnullのオブジェクト参照が渡されました。");
				}
				if (mc.Source == null)
				{
					throw new TormetoArgumentException("Sourceがnullのオブジェクト参照が渡されました。");
				}

				// Counts are compared exactly. If the stored count is 3, a target of 4 throws.
				if (mc.Source.CreationCount != mc.Target.CreationCount)
				{
					throw new TormetoBCException(ErrorMessage);
				}
			}
		}

		/// <summary>
		/// 分散データ作成回数指定範囲チェク
		/// </summary>
		internal sealed class ExceptionConstraintHsCreationCountRange : IBusinessConstraint
		{
			/// <summary>
			/// {0} receives the partner code and {1} the comment of the target being checked.
			/// </summary>
			private const string ErrorMessageFormat = "本社支社情報 '{0} {1}' の分散データ作成回数は1～999の範囲で指定してください。";

			/// <summary>
			/// 分散データ作成回数範囲コンストレイント検証処理
			/// </summary>
			/// <param name="methodContext">BCMethodContextコンテクストオブジェクト</param>
			public void Check(BCMethodContext methodContext)
			{
				// mcを得る
				var mc = methodContext as BCHsMethodContext;
				// The type is tested with is rather than a null check on mc, so a null or
				// wrong-typed context throws here before mc is used.
				if (!(methodContext is BCHsMethodContext))
				{
					throw new TormetoArgumentException("BCHsMethodContext型のオブジェクト参照が渡されませんでした。");
				}
				if (mc.Target == null)
				{
					throw new TormetoArgumentException("Targetがnullのオブジェクト参照が渡されました。");
				}

				BEHs target = mc.Target;
				// The message is formatted before the range test, so it is built even when the
				// count is valid.
				string errorMessage = string.Format(BCHs.ExceptionConstraintHsCreationCountRange.ErrorMessageFormat, target.PartnerCode, target.Comment);

				// The accepted range is 0 to 999 inclusive. A count of 0 or 999 passes, while −1
				// or 1000 throws.
				if (target.CreationCount < 0 || 999 < target.CreationCount)
				{
					throw new TormetoBCException(errorMessage);
				}
			}
		}

		#endregion
	}
}
