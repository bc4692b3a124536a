/*
 * Stores, reads and rebuilds rows of daily foreign-currency balance data (BEDateZanFCInfo). It
 * also derives carried-forward balances and writes the rows produced by annual initialization.
 * Most methods follow the same path. Each wraps a new result in a BCDateZanFCInfoMethodContext,
 * sets the method code and the target or condition, and adds constraints. It then calls
 * CheckConstraints and returns early when the status is Error. Only after that does it call the
 * data-access object from DAFactory. A database foreign-key violation is matched against the
 * DbConstraints names and turned into a "007" constraint error, and any other violation is
 * rethrown. UpdateAnnual_Internal remaps the rows' IDs through OrgId lookups and hands the insert
 * to Create_Internal through BCFactory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 日次発生データ外貨情報ビジネスコンポーネントを表すクラス（内部用）
	/// </summary>
    [SessionContext]
	[ExceptionContext("日次発生データ外貨情報", "BCDFC", ServerLayerType.DataAccess)]
	[LoggingContext]
	public class BCDateZanFCInfo : ContextBoundObject, IBCDateZanFCInfoInternal, IBCDateZanFCInfo
	{
		// この定数はこのクラスの中に定義してください

		internal const string Info = "日次発生データ外貨情報";
		/// <summary>
		/// Prefix for every method code in this class, and the "900" suffix that the
		/// MethodException attributes add; for example, Create's attribute code is "BCDFC" + "010"
		/// + "900" = "BCDFC010900".
		/// </summary>
		internal const string ErrCode = "BCDFC";
		internal const string ExpErrCode = "900";

		/// <summary>
		/// Each method code is the prefix plus a three-digit suffix; the method context receives it
		/// without ExpErrCode, while the attribute receives it with ExpErrCode appended.
		/// </summary>
		private const string MethodCode_Create = ErrCode + "010";
		private const string MethodCode_Modify = ErrCode + "020";
		private const string MethodCode_Erase = ErrCode + "701";
		private const string MethodCode_Find = ErrCode + "050";
		private const string MethodCode_Get = ErrCode + "060";
		private const string MethodCode_GetCount = ErrCode + "070";
		private const string MethodCode_CalculateDateZanFCInfo = ErrCode + "650";
		private const string MethodCode_ContainsCRKmk_Internal = ErrCode + "915";
		private const string MethodCode_GetBalanceBroughtForward = ErrCode + "400";
		
		/// <summary>
		/// Method code for UpdateAnnual_Internal, which builds its attribute code as "BCDFC951900".
		/// </summary>
		private const string MethodCode_UpdateAnnual = ErrCode + "951";
		#region IBCDateZanFCInfoInternalの実装

		/// <summary>
		/// 日次発生データ外貨情報を登録する
		/// </summary>
		/// <param name="beDateZanFCInfoList">日次発生データ外貨情報リスト</param>
		[MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessEntityResult<List<BEDateZanFCInfo>> IBCDateZanFCInfoInternal.Create_Internal(List<BEDateZanFCInfo> beDateZanFCInfoList)
		{
			// The context is built around this result, but CheckConstraints hands back the result
			// object to continue with, so result is reassigned from its return value below.
			BusinessEntityResult<List<BEDateZanFCInfo>> result = new BusinessEntityResult<List<BEDateZanFCInfo>>();
			BCDateZanFCInfoMethodContext methodContext = new BCDateZanFCInfoMethodContext(result);

			// エラー情報初期化
			methodContext.Targets = beDateZanFCInfoList;
			// Targets (a collection) rather than Target is set, because the two collection
			// constraints added next check the list as a whole.
			methodContext.MethodCode = MethodCode_Create;

			// 制約チェック
			methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEDateZanFCInfo>());
			methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEDateZanFCInfo>());

			// When any constraint fails, the Error result is returned and nothing is inserted.
			result = (BusinessEntityResult<List<BEDateZanFCInfo>>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
				return result;

			try
			{
				int createCount;
				// The list returned by BatchInsert becomes the result's Target; the out count is
				// not copied into the result.
				result.Target = DAFactory.Instance.CreateDADateZanFCInfo().BatchInsert(beDateZanFCInfoList, out createCount);
			}
			catch (DuplicateKeyConstraintException)
			{

				// A duplicate-key violation is not translated into a constraint error; it
				// propagates to the caller unchanged.
				throw;
			}
			catch (ReferenceConstraintException ex)
			{
				ConstraintReferenceTo errorInfo = null;

				// The violated foreign key's name picks which master the "007" message names as
				// missing: department, account, sub-account, tax class, head/branch office or
				// foreign currency.
				switch (ex.Constraint)
				{
					case BCDateZanFCInfo.DbConstraints.FK_DateZanFCInfo_BuId:
						errorInfo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "部門"));
						break;

					case BCDateZanFCInfo.DbConstraints.FK_DateZanFCInfo_KmkId:
						errorInfo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目"));
						break;

					case BCDateZanFCInfo.DbConstraints.FK_DateZanFCInfo_HojoId:
						errorInfo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "補助科目"));
						break;

					case BCDateZanFCInfo.DbConstraints.FK_DateZanFCInfo_TaxClassId:
						errorInfo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "税区分"));
						break;

					case BCDateZanFCInfo.DbConstraints.FK_DateZanFCInfo_HsId:
						errorInfo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "本社支社情報"));
						break;

					case BCDateZanFCInfo.DbConstraints.FK_DateZanFCInfo_ForeignCurrencyId:
						errorInfo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "外貨"));
						break;

					default:
						// A reference violation on any constraint not listed here is rethrown
						// rather than reported as a constraint error.
						throw;
				}

				// Returns the constraint error in place of the insert's result, so Target is not
				// set on this path.
				return (BusinessEntityResult<List<BEDateZanFCInfo>>)methodContext.SetConstraintError(errorInfo);
			}

			return result;
		}

		/// <summary>
		/// 日次発生データ外貨情報を更新する
		/// </summary>
		/// <param name="beDateZanFCInfo">日次発生データ外貨情報</param>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessEntityResult<BEDateZanFCInfo> IBCDateZanFCInfoInternal.Modify_Internal(BEDateZanFCInfo beDateZanFCInfo)
		{
			// AccLog.Lap marks timing checkpoints for this method; they do not affect the result.
			AccLog.Lap("BCDateZanFCInfo", "Modify_Internal", "開始");
			BusinessEntityResult<BEDateZanFCInfo> result = new BusinessEntityResult<BEDateZanFCInfo>();
			BCDateZanFCInfoMethodContext methodContext = new BCDateZanFCInfoMethodContext(result);

			// エラー情報初期化
			methodContext.Target = beDateZanFCInfo;
			methodContext.MethodCode = MethodCode_Modify;

			// 制約チェック
			methodContext.Constraints.Add(new ExceptionConstraintNotNull());
			methodContext.Constraints.Add(new ExceptionConstraintSpec());
			// The lock constraint is added before the existence and update constraints, so those
			// checks run after the lock step in the order they were added.
			methodContext.Constraints.Add(new ConstraintBeginLock());
			// The first argument is true here, while Get_Internal passes false; a failure reports
			// code "003".
			methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));
			// Adds the update constraint, which reports code "004" with the update message when it
			// fails.
			methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(Info)));

			AccLog.Lap("BCDateZanFCInfo", "Modify_Internal", "制約チェック開始");
			// Any failure among the five constraints ends the method here with an Error result,
			// before Update and before Unlock.
			result = (BusinessEntityResult<BEDateZanFCInfo>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
				return result;
			AccLog.Lap("BCDateZanFCInfo", "Modify_Internal", "制約チェック終了");

			try
			{
				int count = 0;
				// Update receives the counter by ref; the entity it returns becomes the result's
				// Target.
				result.Target = DAFactory.Instance.CreateDADateZanFCInfo().Update(beDateZanFCInfo, ref count);
			}
			catch (DuplicateKeyConstraintException)
			{

				throw;
			}
			catch (ReferenceConstraintException ex)
			{
				ConstraintReferenceTo errorInfo = null;

				switch (ex.Constraint)
				{
					case BCDateZanFCInfo.DbConstraints.FK_DateZanFCInfo_BuId:
						errorInfo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "部門"));
						break;

					case BCDateZanFCInfo.DbConstraints.FK_DateZanFCInfo_KmkId:
						errorInfo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目"));
						break;

					case BCDateZanFCInfo.DbConstraints.FK_DateZanFCInfo_HojoId:
						errorInfo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "補助科目"));
						break;

					case BCDateZanFCInfo.DbConstraints.FK_DateZanFCInfo_TaxClassId:
						errorInfo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "税区分"));
						break;

					case BCDateZanFCInfo.DbConstraints.FK_DateZanFCInfo_HsId:
						errorInfo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "本社支社情報"));
						break;

					case BCDateZanFCInfo.DbConstraints.FK_DateZanFCInfo_ForeignCurrencyId:
						errorInfo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "外貨"));
						break;

					default:
						throw;
				}

				// Returns the "007" error for the missing master; the Unlock below is not reached
				// on this path.
				return (BusinessEntityResult<BEDateZanFCInfo>)methodContext.SetConstraintError(errorInfo);
			}

			AccLog.Lap("BCDateZanFCInfo", "Modify_Internal", "Update終了");
			// Unlock runs only after the update has completed without an exception.
			methodContext.Unlock();

			AccLog.Lap("BCDateZanFCInfo", "Modify_Internal", "終了");
			return result;
		}

		/// <summary>
		/// 日次発生データ外貨情報を一括削除する
		/// </summary>
		/// <param name="beDateZanFCInfoCondition">日次発生データ外貨情報検索条件</param>
		/// <param name="onlyFor0Yen">0円のデータのみ削除する場合は true</param>
		[MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessResult IBCDateZanFCInfoInternal.BatchErase_Internal(BEDateZanFCInfoCondition beDateZanFCInfoCondition, bool onlyFor0Yen)
		{
			BusinessResult result = new BusinessResult();
			BCDateZanFCInfoMethodContext methodContext = new BCDateZanFCInfoMethodContext(result);

			// エラー情報初期化
			methodContext.Condition = beDateZanFCInfoCondition;
			methodContext.MethodCode = MethodCode_Erase;

			// 制約チェック
			methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
			methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

			// 制約チェック
			result = methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
				return result;

			// 削除実施
			DAFactory.Instance.CreateDADateZanFCInfo().Delete(beDateZanFCInfoCondition, onlyFor0Yen);

			return result;
		}

		#endregion

		#region IBCDateZanFCInfoの実装

		/// <summary>
		/// 日次発生データ外貨情報を取得する
		/// </summary>
		/// <param name="beCondition">日次発生データ外貨情報検索条件</param>
		[MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		public BusinessEntityResult<List<BEDateZanFCInfo>> Find(BEDateZanFCInfoCondition beCondition)
		{
			BusinessEntityResult<List<BEDateZanFCInfo>> result = new BusinessEntityResult<List<BEDateZanFCInfo>>();
			BCDateZanFCInfoMethodContext methodContext = new BCDateZanFCInfoMethodContext(result);

			// エラー情報初期化
			methodContext.Condition = beCondition;
			methodContext.MethodCode = MethodCode_Find;

			// 制約チェック
			methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

			result = (BusinessEntityResult<List<BEDateZanFCInfo>>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
				return result;

			// The rows selected with the condition become the Target; no reference mapping is
			// needed because nothing is written.
			result.Target = DAFactory.Instance.CreateDADateZanFCInfo().Select(beCondition);

			return result;
		}

		/// <summary>
		/// 日次発生データ外貨情報を返す
		/// </summary>
		/// <param name="id">日次発生データ外貨情報ID</param>
		/// <param name="forUpdate">更新のために取得する場合は true、それ以外の場合は false</param>
		[MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessEntityWithLockResult<BEDateZanFCInfo> IBCDateZanFCInfoInternal.Get_Internal(int id, bool forUpdate)
		{
			BusinessEntityWithLockResult<BEDateZanFCInfo> result = new BusinessEntityWithLockResult<BEDateZanFCInfo>();
			BCDateZanFCInfoMethodContext methodContext = new BCDateZanFCInfoMethodContext(result);

			// エラー情報初期化
			methodContext.TargetId = id;
			methodContext.MethodCode = MethodCode_Get;

			// 制約チェック
			if (forUpdate)
				methodContext.Constraints.Add(new ConstraintBeginLock());

			// The existence check passes false, unlike Modify_Internal, and reports code "003"
			// when the ID is not found.
			methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));

			result = (BusinessEntityWithLockResult<BEDateZanFCInfo>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
				return result;

			// The entity is taken from the context's Source, which the constraint checks filled,
			// rather than from a separate select; the exclusive-record info travels with it for a
			// later update.
			result.Target = (BEDateZanFCInfo)methodContext.Source;
			result.ExclusiveRecord = methodContext.ExclusiveRecord;

			return result;
		}

		/// <summary>
		/// 日次発生データ外貨情報の件数を返す
		/// </summary>
		/// <param name="beCondition">日次発生データ外貨情報検索条件</param>
		[MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		public BusinessIntResult GetCount(BEDateZanFCInfoCondition beCondition)
		{
			BusinessIntResult result = new BusinessIntResult();
			BCDateZanFCInfoMethodContext methodContext = new BCDateZanFCInfoMethodContext(result);

			// エラー情報初期化
			methodContext.Condition = beCondition;
			methodContext.MethodCode = MethodCode_GetCount;

			// 制約チェック
			methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

			result = (BusinessIntResult)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
				return result;

			// Counts the rows that match the condition into BusinessValue.
			result.BusinessValue = DAFactory.Instance.CreateDADateZanFCInfo().SelectCount(beCondition);

			return result;
		}


		/// <summary>
		/// 日次発生データ外貨情報の件数を返す
		/// </summary>
		[MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		public BusinessEntityResult<BEFCInfoDataCount> GetCountFCInfoData()
		{
			// Builds no method context and runs no constraints; the result only carries the counts
			// from SelectCountFCInfoData.
			return new BusinessEntityResult<BEFCInfoDataCount>() { Target = DAFactory.Instance.CreateDADateZanFCInfo().SelectCountFCInfoData() };
		}

		/// <summary>
		/// 日次発生データ外貨情報「領域_勘定科目_残高」を計算して更新する
		/// </summary>
		/// <param name="fromDate">更新したい領域の開始伝票伝票日付(年月日)</param>
		/// <param name="toDate">更新したい領域の終了伝票伝票日付(年月日)</param>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_CalculateDateZanFCInfo + ExpErrCode, Subject = Info)]
		[TransactionSupport(TransactionMode.Required)]
		AccBusinessResult IBCDateZanFCInfoInternal.CalculateDateZanFCInfo_Internal(IntDate fromDate, IntDate toDate)
		{
			// 「領域_勘定科目_残高」を計算して更新する
			AccBusinessResult result = new AccBusinessResult();
			BCDateZanFCInfoMethodContext methodContext = new BCDateZanFCInfoMethodContext(result);
			// Switches the context's lock name to "JournalHeader", so the lock constraint added
			// below works under that name.
			methodContext.ChangeLockName("JournalHeader");
			// エラー情報初期化
			methodContext.MethodCode = MethodCode_CalculateDateZanFCInfo;

			// 制約チェック
			methodContext.Constraints.Add(new ExceptionConstraintFromToDate(fromDate, toDate));
			methodContext.Constraints.Add(new ConstraintBeginAllLocks());

			// The "Journal" lock on the sync process is taken before the constraints are checked.
			BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Journal");

			if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
			{
				// On a failed check, only the name of the user holding the exclusive lock is
				// copied into the result before returning.
				result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
				return result;
			}

			// The order matters: any leftover view is dropped, rows in the date range are erased,
			// the view is rebuilt over fromDate–toDate, and then rows are reinserted from it.
			DADateZanFCInfo daDateZan = DAFactory.Instance.CreateDADateZanFCInfo();
			daDateZan.DropCalculateDateZanFCInfoView();
			daDateZan.EraseDateZanFCInfo(fromDate, toDate);
			daDateZan.CreateCalculateDateZanFCInfoView(fromDate, toDate);
			try
			{
				// Only the insert from the view can raise a reference violation; it is mapped like
				// Create_Internal's.
				daDateZan.InsertDateZanFCInfoForCalclateDateZanFCInfoView();
			}
			catch (ReferenceConstraintException ex)
			{
				ConstraintReferenceTo errorInfo = null;

				switch (ex.Constraint)
				{
					case BCDateZanFCInfo.DbConstraints.FK_DateZanFCInfo_BuId:
						errorInfo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "部門"));
						break;

					case BCDateZanFCInfo.DbConstraints.FK_DateZanFCInfo_KmkId:
						errorInfo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目"));
						break;

					case BCDateZanFCInfo.DbConstraints.FK_DateZanFCInfo_HojoId:
						errorInfo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "補助科目"));
						break;

					case BCDateZanFCInfo.DbConstraints.FK_DateZanFCInfo_TaxClassId:
						errorInfo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "税区分"));
						break;

					case BCDateZanFCInfo.DbConstraints.FK_DateZanFCInfo_HsId:
						errorInfo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "本社支社情報"));
						break;

					case BCDateZanFCInfo.DbConstraints.FK_DateZanFCInfo_ForeignCurrencyId:
						errorInfo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "外貨"));
						break;

					default:
						throw;
				}

				return (AccBusinessResult)methodContext.SetConstraintError(errorInfo);
			}
			finally
			{
				// The temporary view is dropped in every case, whether the insert succeeds,
				// returns a constraint error or throws.
				daDateZan.DropCalculateDateZanFCInfoView();
			}

			// Unlock is reached only when the rebuild succeeds; the constraint-error return above
			// skips it.
			methodContext.Unlock();

			return result;
		}
		#endregion

		/// <summary>
		/// 貸方残の勘定科目の日次発生データ外貨情報が存在するかを返す
		/// </summary>
		[MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_ContainsCRKmk_Internal + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		BusinessBoolResult IBCDateZanFCInfoInternal.ContainsCRKmk_Internal()
		{
			// Wraps the data-access check for credit-balance account rows as a boolean result,
			// without building a method context.
			return new BusinessBoolResult() { BusinessValue = DAFactory.Instance.CreateDADateZanFCInfo().ExistsCRKmkDateZanFCInfo() };
		}

		#region Contraint Class
		/// <summary>
		/// Constraint used by UpdateAnnual_Internal that rejects a transfer when a profit-and-loss
		/// account in the update area would receive a nonzero balance.
		/// </summary>
		private class ConstraintTransferZanToPLKmk : IBusinessConstraint
		{
			public ConstraintTransferZanToPLKmk(IEnumerable<BEKmk> updateAreaKmks, IEnumerable<BEKmk> originAreaKmks)
			{
				m_UpdateAreaKmks = updateAreaKmks;
				m_OriginAreaKmks = originAreaKmks;
			}
			public void Check(BCMethodContext methodContext)
			{
				var bcContext = methodContext as BCDateZanFCInfoMethodContext;
				// When no offending account is found the check passes silently; otherwise it
				// reports error "543" with a two-line message.
				var errorKmk = FindErrorKmk(bcContext);
				if (errorKmk == null)
					return;
				// The origin-area account is found by matching its Id to the update-area account's
				// OrgId.
				var originKmk = m_OriginAreaKmks.FirstOrDefault(target => target.Id == errorKmk.OrgId);
				methodContext.SetConstraintError("543", CreateMessage(originKmk, errorKmk));
			}

			private BEKmk FindErrorKmk(BCDateZanFCInfoMethodContext bcContext)
			{
				// The rows are grouped by KmkId, and each PL account is looked up by its OrgId, so
				// the rows must still hold origin-area account IDs when this check runs.
				var dateZanLookup = bcContext.Targets.ToLookup(target => target.KmkId);
				return m_UpdateAreaKmks.Where(target => target.IsGroupType(KmkAttributeGroupType.PLGroup))
					.FirstOrDefault(plKmk => dateZanLookup[plKmk.OrgId].Any(target => ExistsZanMoney(target)));
			}

			private string CreateMessage(BEKmk originKmk, BEKmk updateAreaKmk)
			{
				var sb = new StringBuilder();
				sb.AppendFormat("更新元領域の勘定科目 '{0} {1}' は貸借対照表科目です。", originKmk.Code, originKmk.Name);
				sb.AppendLine();
				sb.AppendFormat("転送先の勘定科目として関連付いている '{0} {1}' は損益計算書科目のため、残高を転送できません。", updateAreaKmk.Code, updateAreaKmk.Name);
				sb.AppendLine();
				sb.Append("詳細はヘルプの「マスターの関連付けについて」をご確認ください。");
				return sb.ToString();
			}

			/// <summary>
			/// True when either the home-currency net or the foreign-currency net is nonzero; for
			/// example, Dr 100 and Cr 100 with zero foreign amounts gives false, while Dr 100 and
			/// Cr 40 gives true.
			/// </summary>
			private bool ExistsZanMoney(BEDateZanFCInfo dateZan)
			{
				return dateZan.DrMoney - dateZan.CrMoney != decimal.Zero
					|| dateZan.DrFCMoney - dateZan.CrFCMoney != decimal.Zero;
			}

			private readonly IEnumerable<BEKmk> m_UpdateAreaKmks, m_OriginAreaKmks;
		}

		#endregion

		#region データベース制約
		/// <summary>
		/// Database constraint names compared with ReferenceConstraintException.Constraint in the
		/// switch statements above.
		/// </summary>
		internal static class DbConstraints
		{
			public const string PK_DateZanFCInfo = "PK_DateZanFCInfo";	// 日次発生データ外貨情報
			public const string FK_DateZanFCInfo_BuId = "FK_DateZanFCInfo_BuId";	// 部門ID
			public const string FK_DateZanFCInfo_KmkId = "FK_DateZanFCInfo_KmkId";	// 勘定科目ID
			public const string FK_DateZanFCInfo_HojoId = "FK_DateZanFCInfo_HojoId";	// 補助科目ID
			public const string FK_DateZanFCInfo_TaxClassId = "FK_DateZanFCInfo_TaxClassId";	// 税区分ID
			public const string FK_DateZanFCInfo_HsId = "FK_DateZanFCInfo_HsId";	// 本社支社ID
			public const string FK_DateZanFCInfo_ForeignCurrencyId = "FK_DateZanFCInfo_ForeignCurrencyId";	// 外貨ID
		}
		#endregion

		/// <summary>
		/// 累計繰越残を取得する。
		/// </summary>
        /// <param name="beComp">自社情報</param>
		/// <param name="isInTax">繰越額算入(true:する、false:しない)</param>
		[MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_GetBalanceBroughtForward + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		BusinessEntityResult<List<BEDateZanFCInfo>> IBCDateZanFCInfoInternal.GetBalanceBroughtForward_Internal(BEComp beComp, bool isInTax)
		{
			var result = new BusinessEntityResult<List<BEDateZanFCInfo>>();
			var methodContext = new BCDateZanFCInfoMethodContext(result);
			methodContext.MethodCode = MethodCode_GetBalanceBroughtForward;
            // When no company is passed, the cached company info is used; a cache error is copied
            // into this result with its inner result.
            if (beComp == null)
            {
                var cacheResult = BCFactory.Instance.CreateBCComp().GetCache();
                if (cacheResult.Status == BusinessStatus.Error)
                {
                    // The first eight characters of the inner error code are dropped before the
                    // code is reused as this method's constraint error code.
                    methodContext.SetConstraintError(cacheResult.ErrorCode.Substring(8), cacheResult.ErrorMessage);
                    result.InnerResult = cacheResult;
                    return result;
                }
                beComp = cacheResult.Target;
            }

            // Loads the accounts of the company's default attribute pattern; only rows whose KmkId
            // is in this list can be carried forward.
            BusinessEntityResult<List<BEKmk>> bcKmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition() { Pattern = beComp.DefaultKmkAttributePattern });
            if (bcKmkResult.Status == BusinessStatus.Error)
			{
				methodContext.SetConstraintError(bcKmkResult.ErrorCode.Substring(8), bcKmkResult.ErrorMessage);
				result.InnerResult = bcKmkResult;
				return result;
			}
			List<BEKmk> kmkList = bcKmkResult.Target;
			// ToDictionary throws if two accounts share an Id.
			var kmkDic = kmkList.ToDictionary(target => target.Id);

            // The data-access layer totals by department only when the company manages all
            // departments.
            bool isByDepartment = (beComp.BuManageMode == BuManageMode.All);
            var brought = DAFactory.Instance.CreateDADateZanFCInfo().CalcBalanceBroughtForward(isByDepartment);
			var targetCollection = new List<BEDateZanFCInfo>();
			// Carry-forward totals keyed first by department ID, then by foreign currency ID, so
			// each pair gets one row.
			var kurikoshiZanDict = new Dictionary<int, Dictionary<int, BEDateZanFCInfo>>();
			// The first account in the carry-forward attribute group, or null when the pattern has
			// none.
			var kurikosiKmk = kmkList.Find(target => target.IsGroupType(KmkAttributeGroupType.CarryforwardKmkFacilityPhraseAttribute));
			brought.ForEach(beDateZanFCInfo =>
			{
				// With isInTax, tax is folded into the main amounts; for example, Dr 1000 with
				// DrTax 100 becomes Dr 1100. Either way, all four tax fields end at zero.
				if (isInTax)
				{
					beDateZanFCInfo.DrMoney += beDateZanFCInfo.DrTaxMoney;
					beDateZanFCInfo.CrMoney += beDateZanFCInfo.CrTaxMoney;
					beDateZanFCInfo.DrFCMoney += beDateZanFCInfo.DrFCTaxMoney;
					beDateZanFCInfo.CrFCMoney += beDateZanFCInfo.CrFCTaxMoney;
				}
				beDateZanFCInfo.DrTaxMoney = decimal.Zero;
				beDateZanFCInfo.CrTaxMoney = decimal.Zero;
				beDateZanFCInfo.DrFCTaxMoney = decimal.Zero;
				beDateZanFCInfo.CrFCTaxMoney = decimal.Zero;

				BEKmk beKmk = null;
				if (kmkDic.ContainsKey(beDateZanFCInfo.KmkId))
				{
					beKmk = kmkDic[beDateZanFCInfo.KmkId];
				}
				else
				{
					// Rows whose account is not in the loaded pattern are dropped.
					return;
				}

				// Nets the two sides onto the account's normal side, and the result may be
				// negative. For example, a debit-mode account with Dr 300 and Cr 500 becomes Dr
				// -200 and Cr 0. An account whose DrCrMode is neither Dr nor Cr keeps both
				// sides unchanged.
				switch (beKmk.DrCrMode)
				{
					case DrCrMode.Dr:
						beDateZanFCInfo.DrMoney -= beDateZanFCInfo.CrMoney;
						beDateZanFCInfo.CrMoney = decimal.Zero;
						beDateZanFCInfo.DrFCMoney -= beDateZanFCInfo.CrFCMoney;
						beDateZanFCInfo.CrFCMoney = decimal.Zero;
						break;
					case DrCrMode.Cr:
						beDateZanFCInfo.CrMoney -= beDateZanFCInfo.DrMoney;
						beDateZanFCInfo.DrMoney = decimal.Zero;
						beDateZanFCInfo.CrFCMoney -= beDateZanFCInfo.DrFCMoney;
						beDateZanFCInfo.DrFCMoney = decimal.Zero;
						break;
				}
				
				if (beDateZanFCInfo.DrMoney ==  decimal.Zero
					&& beDateZanFCInfo.CrMoney == decimal.Zero
					&& beDateZanFCInfo.DrFCMoney == decimal.Zero
					&& beDateZanFCInfo.CrFCMoney == decimal.Zero)
				{
					// Rows whose four amounts all net to zero are dropped.
					return;
				}

				// Without a carry-forward account in the pattern, profit-and-loss rows are not
				// carried forward.
				if (beKmk.IsGroupType(KmkAttributeGroupType.PLGroup)
					|| beKmk == kurikosiKmk)
				{
					// Rows of the carry-forward account itself are folded into the same totals as
					// the profit-and-loss rows.
					if (kurikosiKmk == null)
					{
						return;
					}
					Dictionary<int, BEDateZanFCInfo> kurikoshiForeignZanDic = null;
					if (!kurikoshiZanDict.TryGetValue(beDateZanFCInfo.BuId, out kurikoshiForeignZanDic))
					{
						kurikoshiForeignZanDic = new Dictionary<int, BEDateZanFCInfo>();
						kurikoshiZanDict.Add(beDateZanFCInfo.BuId, kurikoshiForeignZanDic);
					}
					BEDateZanFCInfo beNewDateZanFCInfo = null;
					if (!kurikoshiForeignZanDic.TryGetValue(beDateZanFCInfo.ForeignCurrencyId, out beNewDateZanFCInfo))
					{
						beNewDateZanFCInfo = new BEDateZanFCInfo();
						beNewDateZanFCInfo.JournalClass = JournalClass.DENPYOU;
						beNewDateZanFCInfo.ManageClass = ManageClass.NotManage;
						beNewDateZanFCInfo.BuId = beDateZanFCInfo.BuId;
						beNewDateZanFCInfo.KmkId = kurikosiKmk.Id;
						beNewDateZanFCInfo.ForeignCurrencyId = beDateZanFCInfo.ForeignCurrencyId;
						kurikoshiForeignZanDic.Add(beDateZanFCInfo.ForeignCurrencyId, beNewDateZanFCInfo);
					}
					// Adds each row's net on the carry-forward account's side; with a credit-mode
					// carry-forward account, a revenue row of Cr 500 adds 500 and an expense row
					// of Dr 300 adds −300, giving Cr 200.
					switch (kurikosiKmk.DrCrMode)
					{
						case DrCrMode.Dr:
							beNewDateZanFCInfo.DrMoney += beDateZanFCInfo.DrMoney - beDateZanFCInfo.CrMoney;
							beNewDateZanFCInfo.DrFCMoney += beDateZanFCInfo.DrFCMoney - beDateZanFCInfo.CrFCMoney;
							break;
						case DrCrMode.Cr:
							beNewDateZanFCInfo.CrMoney += beDateZanFCInfo.CrMoney - beDateZanFCInfo.DrMoney;
							beNewDateZanFCInfo.CrFCMoney += beDateZanFCInfo.CrFCMoney - beDateZanFCInfo.DrFCMoney;
							break;
					}
				}
				else if (beKmk.IsGroupType(KmkAttributeGroupType.BSGroup))
				{
					// Balance-sheet rows are kept as they stand; rows that are in neither group
					// are dropped.
					targetCollection.Add(beDateZanFCInfo);
				}
			});
			// The per-department, per-currency carry-forward rows are appended after all
			// balance-sheet rows.
			targetCollection.AddRange(kurikoshiZanDict.Values.SelectMany(target => target.Values));

			result.Target = targetCollection;
			return result;
		}

		/// <summary>
		/// 年度初期化により補正された日次発生データ外貨情報と勘定科目を更新する
		/// </summary>
		/// <param name="beDateZanFCInfoList">日次発生データ外貨情報リスト(統合先領域)</param>
		/// <param name="reUpdate">オリジネート処理実行(true:する、false:しない)</param>
		/// <param name="beKmkList">勘定科目リスト(統合先領域)</param>
		/// <param name="beHojoList">補助科目リスト(統合先領域)</param>
		/// <param name="beBuList">部門リスト(統合先領域)</param>
		/// <param name="beForeignCurrencyList">外貨リスト(統合先領域)</param>
		/// <param name="beOldKmkList">勘定科目リスト(更新元領域)</param>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateAnnual + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessResult IBCDateZanFCInfoInternal.UpdateAnnual_Internal(
			List<BEDateZanFCInfo> beDateZanFCInfoList, 
			bool reUpdate, 
			List<BEKmk> beKmkList,
			List<BEHojo> beHojoList,
			List<BEBu> beBuList,
			List<BEForeignCurrency> beForeignCurrencyList,
			List<BEKmk> beOldKmkList)
		{
			// エラー情報初期化
			BusinessResult result = new BusinessResult();
			BCDateZanFCInfoMethodContext methodContext = new BCDateZanFCInfoMethodContext(result);
			methodContext.Targets = beDateZanFCInfoList;
			methodContext.MethodCode = MethodCode_UpdateAnnual;

			// 制約チェック
			methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEDateZanFCInfo>());
			// The transfer constraint runs before the IDs are remapped, while the rows still carry
			// origin-area account IDs.
			methodContext.Constraints.Add(new ConstraintTransferZanToPLKmk(beKmkList, beOldKmkList));

			// On a constraint error, nothing is deleted or inserted.
			if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
				return result;
			
			// With reUpdate, existing journal-class rows are deleted before the new rows are
			// inserted.
			if (reUpdate)
			{
				//伝票の日次発生データ外貨情報を削除する。
				DAFactory.Instance.CreateDADateZanFCInfo().Delete(JournalClass.DENPYOU);
			}

			// An empty list returns success here, after any delete has already run.
			if (beDateZanFCInfoList.Count == 0)
			{
				return result;
			}

			// Lookups from each master's OrgId to its entity in the destination area; when OrgIds
			// repeat, the first entity in the list wins.
			var buOrgIdKeyDic = new Dictionary<int, BEBu>();
			var kmkOrgIdKeyDic = new Dictionary<int, BEKmk>();
			var hojoOrgIdKeyDic = new Dictionary<int, BEHojo>();
			var fcOrgIdKeyDic = new Dictionary<int, BEForeignCurrency>();

			//部門オリジナルID(統合先領域)と部門エンティティのキーディクショナリを生成する
			beBuList.ForEach(target =>
			{
				if (!buOrgIdKeyDic.ContainsKey(target.OrgId))
				{
					buOrgIdKeyDic.Add(target.OrgId, target);
				}
			});

			//勘定科目オリジナルID(統合先領域)と科目id科目エンティティのキーディクショナリを生成する
			beKmkList.ForEach(target =>
			{
				if (!kmkOrgIdKeyDic.ContainsKey(target.OrgId))
				{
					kmkOrgIdKeyDic.Add(target.OrgId, target);
				}
			});

			//補助オリジナルID(統合先領域)と補助科目の補助id科目エンティティのキーディクショナリを生成する
			beHojoList.ForEach(target =>
			{
				if (!hojoOrgIdKeyDic.ContainsKey(target.OrgId))
				{
					hojoOrgIdKeyDic.Add(target.OrgId, target);
				}
			});

			//外貨オリジナルID(統合先領域)と外貨エンティティのキーディクショナリを生成する
			beForeignCurrencyList.ForEach(target =>
			{
				if (!fcOrgIdKeyDic.ContainsKey(target.OrgId))
				{
					fcOrgIdKeyDic.Add(target.OrgId, target);
				}
			});

			beDateZanFCInfoList.ForEach(beDateZanFCInfo =>
			{
				// Every row is reset to a dateless journal-class row with zeroed tax fields and
				// default tax class, head/branch office ID, management class and combination mode.
				beDateZanFCInfo.Date = IntDate.Empty;
				beDateZanFCInfo.JournalClass = JournalClass.DENPYOU;
				beDateZanFCInfo.DateClass = 0;
				beDateZanFCInfo.ManageClass = ManageClass.NotManage;
				beDateZanFCInfo.TaxClassId = 0;
				beDateZanFCInfo.DrTaxMoney = decimal.Zero;
				beDateZanFCInfo.CrTaxMoney = decimal.Zero;
				beDateZanFCInfo.HsId = 0;
				beDateZanFCInfo.CombinationMode = CombinationMode.NORMAL;
				beDateZanFCInfo.DrFCTaxMoney = decimal.Zero;
				beDateZanFCInfo.CrFCTaxMoney = decimal.Zero;

				// IDs are remapped and amounts flipped only with reUpdate; otherwise the rows keep
				// their incoming IDs and amounts.
				if (reUpdate)
				{
					//部門はZERO以外の場合、上書き(テーブル参照制約のため)
					if (beDateZanFCInfo.BuId != 0)
					{
						// Department ID 0 is kept as is; any other ID must appear in the lookup,
						// or the Dictionary indexer throws KeyNotFoundException.
						beDateZanFCInfo.BuId = buOrgIdKeyDic[beDateZanFCInfo.BuId].Id;
					}

					var beKmk = kmkOrgIdKeyDic[beDateZanFCInfo.KmkId];
					beDateZanFCInfo.KmkId = beKmk.Id;

					//残高金額を科目の貸借区分に合わせて変更する
					DrCrMode drCrMode = beKmk.DrCrMode;
					// Moves the opposite side onto the account's side with its sign flipped; for
					// example, a credit-mode account with Dr 200 and Cr 0 becomes Cr −200 and Dr
					// 0.
					switch (drCrMode)
					{
						case DrCrMode.Cr:
							if (beDateZanFCInfo.DrMoney != decimal.Zero)
							{
								beDateZanFCInfo.CrMoney = beDateZanFCInfo.DrMoney * -1;
								beDateZanFCInfo.DrMoney = decimal.Zero;
							}

							if (beDateZanFCInfo.DrFCMoney != decimal.Zero)
							{
								beDateZanFCInfo.CrFCMoney = beDateZanFCInfo.DrFCMoney * -1;
								beDateZanFCInfo.DrFCMoney = decimal.Zero;
							}
							break;
						case DrCrMode.Dr:
							if (beDateZanFCInfo.CrMoney != decimal.Zero)
							{
								beDateZanFCInfo.DrMoney = beDateZanFCInfo.CrMoney * -1;
								beDateZanFCInfo.CrMoney = decimal.Zero;
							}
							if (beDateZanFCInfo.CrFCMoney != decimal.Zero)
							{
								beDateZanFCInfo.DrFCMoney = beDateZanFCInfo.CrFCMoney * -1;
								beDateZanFCInfo.CrFCMoney = decimal.Zero;
							}
							break;
					}

					//補助はZERO以外の場合、上書き(テーブル参照制約のため)
					if (beDateZanFCInfo.HojoId != 0)
					{
						// Sub-account ID 0 is kept; any other ID must exist in the lookup.
						beDateZanFCInfo.HojoId = hojoOrgIdKeyDic[beDateZanFCInfo.HojoId].Id;
					}

					//外貨は上書き(テーブル参照制約のため)
					beDateZanFCInfo.ForeignCurrencyId = fcOrgIdKeyDic[beDateZanFCInfo.ForeignCurrencyId].Id;
				}
			});

			// The insert goes through the internal interface from BCFactory, so Create_Internal
			// runs its own not-null, spec and reference-constraint handling.
			BusinessResult createResult = BCFactory.Instance.CreateBCDateZanFCInfoInternal().Create_Internal(beDateZanFCInfoList);
			if (createResult.Status == BusinessStatus.Error)
			{
				// Copies the inner error, without its first eight code characters, into this
				// result and attaches the inner result.
				methodContext.SetConstraintError(createResult.ErrorCode.Substring(8), createResult.ErrorMessage);
				result.InnerResult = createResult;
				return result;
			}

			return result;
		}

	}
}
