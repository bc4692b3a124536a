/*
 * Implements the business operations on reserve vouchers (BEReserve): create, batch create,
 * modify, erase, find, code change, annual update, tax-class rewrites and the announce list. Each
 * operation is built around a BCReserveMethodContext. A typical method fills the context with
 * Target or Targets and a MethodCode, adds IBusinessConstraint objects, calls CheckConstraints and
 * returns on an Error status. It then takes the "Reserve" sync lock, recomputes ScheduledDate,
 * prunes ReserveUserList and calls the DAReserve that DAFactory creates. Database key violations
 * arrive as DuplicateKeyConstraintException or ReferenceConstraintException and are mapped by
 * constraint name to ConstraintUnique or ConstraintReferenceTo errors, while unmatched names are
 * rethrown. Several public entry points forward to private Core methods on a new BCReserve, and
 * the nested constraint classes at the end hold the per-voucher validation rules.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using TORMETO.Services;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent {
	/// <summary>
	/// 予約伝票に対する業務処理を実装する BC クラスです。
	/// </summary>
	[ExceptionContext(Info, ErrCode, ServerLayerType.BusinessComponent)]
	[LoggingContext]
	[SessionContext(SessionMode.None)]
	[OperationLogContext]
	public class BCReserve : ContextBoundObject, IBCReserveInternal, IBCReserve {
		#region Constants
		/// <summary>
		/// Info is the entity label used in error messages and in the class's ExceptionContext.
		/// ErrCode prefixes every method code below, and ExpErrCode is appended to form
		/// MethodException codes, e.g. MethodCode_Create + ExpErrCode gives "BCRSV" + "010" + "900"
		/// = "BCRSV010900".
		/// </summary>
		internal const string Info = "予約伝票";
		internal const string ErrCode = "BCRSV";
		internal const string ExpErrCode = "900";

		/// <summary>
		/// Database constraint names that the catch blocks compare with the Constraint property of
		/// DuplicateKeyConstraintException and ReferenceConstraintException. A name must match
		/// exactly for its case to be chosen; otherwise the exception is rethrown with its original
		/// stack.
		/// </summary>
		internal static class DbConstraints {

			public const string PK_Reserve = "PK_Reserve";
			public const string UK_Reserve_Code = "UK_Reserve_Code";
			public const string FK_Reserve_InputAreaUserId = "FK_Reserve_InputAreaUserId";
			public const string UK_ReserveEntry_ReserveId_LineNumber = "UK_ReserveEntry_ReserveId_LineNumber";
			public const string FK_ReserveEntry_ReserveId = "FK_ReserveEntry_ReserveId";
			public const string FK_ReserveEntry_DrBuId = "FK_ReserveEntry_DrBuId";
			public const string FK_ReserveEntry_DrKmkId = "FK_ReserveEntry_DrKmkId";
			public const string FK_ReserveEntry_DrHojoId = "FK_ReserveEntry_DrHojoId";
			public const string FK_ReserveEntry_DrTaxClassId = "FK_ReserveEntry_DrTaxClassId";
			public const string FK_ReserveEntry_CrBuId = "FK_ReserveEntry_CrBuId";
			public const string FK_ReserveEntry_CrKmkId = "FK_ReserveEntry_CrKmkId";
			public const string FK_ReserveEntry_CrHojoId = "FK_ReserveEntry_CrHojoId";
			public const string FK_ReserveEntry_CrTaxClassId = "FK_ReserveEntry_CrTaxClassId";
			public const string UK_ReserveUser_ReserveId_AreaUserId = "UK_ReserveUser_ReserveId_AreaUserId";
			public const string FK_ReserveUser_ReserveId = "FK_ReserveUser_ReserveId";
			public const string FK_ReserveUser_AreaUserId="FK_ReserveUser_AreaUserId";
		}

		/// <summary>
		/// Tells CreateCore which caller it serves, and so which constraints it adds. Create gets
		/// the full rule set plus the input-lock and hojo-combination checks, BatchCreate gets the
		/// full set without those two, and BatchCreateForReceive gets only the hojo-combination
		/// check.
		/// </summary>
		private enum CalledMethodType {
			Create,
			BatchCreate,
			BatchCreateForReceive
		}

		/// <summary>
		/// Each method code is ErrCode plus three digits, so every one is eight characters long,
		/// e.g. "BCRSV" + "010". UpdateAnnual_Internal and GetReserveAnnounceList cut eight
		/// characters off inner error codes with Substring(8).
		/// </summary>
		private const string MethodCode_Create = ErrCode + "010";
		private const string MethodCode_BatchCreate = ErrCode + "601";
		private const string MethodCode_Modify = ErrCode + "020";
		private const string MethodCode_ModifyEntry = ErrCode + "510";
		private const string MethodCode_Erase = ErrCode + "030";
		private const string MethodCode_Find = ErrCode + "050";
		private const string MethodCode_Get = ErrCode + "060";
		private const string MethodCode_GetCount = ErrCode + "070";
		private const string MethodCode_GetDataCount = ErrCode + "071";
		private const string MethodCode_ChangeCode = ErrCode + "040";
		private const string MethodCode_GetContainMasterCount = ErrCode + "310";
		private const string MethodCode_SyncCache = ErrCode + "120";
		private const string MethodCode_EraseReserveUser = ErrCode + "811";
		private const string MethodCode_UpdateState = ErrCode + "903";
		private const string MethodCode_UpdateAnnual = ErrCode + "951";
		private const string MethodCode_BatchErase = ErrCode + "701";
		private const string MethodCode_GetReserveAnnounceList = ErrCode + "315";
		private const string MethodCode_Update5PercentTaxClass = ErrCode + "659";
		private const string MethodCode_Update8PercentTaxClass = ErrCode + "676";
		#endregion

		#region 登録
		/// <summary>
		/// 予約伝票を登録します。
		/// </summary>
		/// <param name="beReserve">登録する予約伝票。</param>
		/// <returns>処理結果。</returns>
		/// <exception cref="TormetoException">予期せぬエラーが発生。</exception>
		[MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		public BusinessEntityResult<BEReserve> Create(BEReserve beReserve) {
			// Only the null check runs here. The area-user lookup, the spec and consistency
			// checks, locking and the insert are all done by CreateCore with
			// CalledMethodType.Create on a new BCReserve instance, and its result is returned
			// unchanged.
			var result = new BusinessEntityResult<BEReserve>();
			var methodContext = new BCReserveMethodContext(result) {
				Target = beReserve,
				MethodCode = MethodCode_Create
			};

			// 制約チェック
			methodContext.Constraints.Add(new ExceptionConstraintNotNull());
			result = (BusinessEntityResult<BEReserve>)methodContext.CheckConstraints();
			// When the null check fails, the method returns before CreateCore runs, so no lock is
			// taken and nothing is inserted.
			if (result.Status == BusinessStatus.Error) {
				return result;
			}

			// 新規登録処理
			result = new BCReserve().CreateCore(beReserve, null, CalledMethodType.Create);
			return result;
		}
		#endregion


		#region 複数登録
		/// <summary>
		/// 予約伝票の一括登録を行います。
		/// </summary>
		/// <param name="beReserveList">登録する予約伝票リスト。</param>
		/// <returns>処理結果。</returns>
		/// <exception cref="TormetoException">予期せぬエラーが発生。</exception>
		[MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		public BusinessEntityResult<List<BEReserve>> BatchCreate(List<BEReserve> beReserveList) {
			// Validates every voucher in the list, then inserts them all in one BatchInsertWrapper
			// call. A single failing voucher stops the whole batch before anything is inserted.
			var result = new BusinessEntityResult<List<BEReserve>>();
			var methodContext = new BCReserveMethodContext(result) {
				Targets = beReserveList,
				MethodCode = MethodCode_BatchCreate
			};

			// The area-user dictionary is loaded once up front because the pruning step after
			// validation reads CommonAreaUserDictionary for every voucher. If loading fails, its
			// error code and message are copied onto result.
			if (!methodContext.RetrieveCommonAreaUser()) {
				result.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
				return result;
			}

			// NULLチェック
			methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEReserve>());
			var checkResult = methodContext.CheckConstraints();
			if (checkResult.Status == BusinessStatus.Error) {
				return result;
			}

			// Clearing removes the collection-level rule so that only the per-voucher rules added
			// next run for each Target. The "Reserve" sync lock is then taken before any voucher
			// is checked or its ScheduledDate is recomputed.
			methodContext.Constraints.Clear();

			// 予約伝票のロックを取る。
			BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Reserve");

			// Nullチェック
			methodContext.Constraints.Add(new ExceptionConstraintNotNull());
			methodContext.Constraints.Add(new ExceptionConstraintNotNullReserveEntry());
			// 入力規則チェック
			methodContext.Constraints.Add(new ExceptionConstraintSpec());
			methodContext.Constraints.Add(new ExceptionConstraintConditionSpecReserveEntry());
			methodContext.Constraints.Add(new ExceptionConstraintConditionSpecReserveUser());
			// データ整合性エラーチェック
			methodContext.Constraints.Add(new ExceptionConstraintReserveMonth());
			methodContext.Constraints.Add(new ExceptionConstraintReserveWeedIndex());
			methodContext.Constraints.Add(new ExceptionConstraintReserveDay());
			methodContext.Constraints.Add(new ExceptionConstraintReserveWeekOfDay());
			methodContext.Constraints.Add(new ExceptionConstraintReserveMonthly());
			methodContext.Constraints.Add(new ExceptionConstraintTotalCount());
			methodContext.Constraints.Add(new ExceptionConstraintRemainCount());
			methodContext.Constraints.Add(new ExceptionConstraintNoReserveEntry());
			methodContext.Constraints.Add(new ExceptionConstraintTooReserveEntry());
			methodContext.Constraints.Add(new ExceptionConstraintNoReserveEntryLine());
			methodContext.Constraints.Add(new ExceptionConstraintUserCount());
			// 制約チェック
			if (beReserveList.Exists(item => {
				// Exists stops at the first voucher whose check fails, and that result is
				// returned; vouchers before it have already had SetEntryLineNumber applied. Line
				// numbers are set before checking because ExceptionConstraintNoReserveEntryLine
				// reports LineNumber in its message. The same constraint instances are reused for
				// each voucher, and only Target changes.
				item.SetEntryLineNumber();

				methodContext.Target = item;
				// result is reassigned for each voucher, so after a clean pass it holds the last
				// voucher's check result, and it later receives the inserted list as Target.
				result = (BusinessEntityResult<List<BEReserve>>)methodContext.CheckConstraints();
				if (result.Status == BusinessStatus.Error) {
					return true;
				}
				return false;
			})) {
				return result;
			}

			// 次回予定日の更新
			beReserveList.ForEach(item => {
				// Validation has already run at this point, so ExceptionConstraintUserCount
				// counted users before this pruning. For example, six users with two unknown ids
				// fail the limit of five, although only four would be saved. Users whose
				// AreaUserId is missing from CommonAreaUserDictionary are removed and not
				// inserted.
				item.ScheduledDate = ReserveTool.GetNextScheduledDate(item);
				item.ReserveUserList.RemoveAll(target => {
					BECommonAreaUser areaUser = null;
					return !methodContext.CommonAreaUserDictionary.TryGetValue(target.AreaUserId, out areaUser);
				});
			});

			// 新規登録作成
			try {
				// All vouchers go to the database in one call, and the list it returns becomes
				// result.Target.
				result.Target = DAFactory.Instance.CreateDAReserve().BatchInsertWrapper(beReserveList);
			} catch (DuplicateKeyConstraintException ex) {
				// Unique violations map to code "001" for a duplicate voucher code and to "010"
				// for duplicate entry line numbers or duplicate notification users. The messages
				// here name the batch operation through GetUniqueCodeMessage2 and
				// GetUniqueIdMessage2 rather than a specific voucher.
				ConstraintUnique constraintUnique = null;
				switch (ex.Constraint) {
					case DbConstraints.UK_Reserve_Code:
						constraintUnique = new ConstraintUnique("001", 
							ErrorMessageConstraint.GetUniqueCodeMessage2(Info,"一括作成"));
						break;
					case DbConstraints.UK_ReserveEntry_ReserveId_LineNumber:
						// 予約伝票の主キーで検索したので該当しない。
						constraintUnique = new ConstraintUnique("010"
							, ErrorMessageConstraint.GetUniqueIdMessage2("予約伝票内容"));
						break;
					case DbConstraints.UK_ReserveUser_ReserveId_AreaUserId:
						// 予約伝票の主キーで検索したので該当しない。
						constraintUnique = new ConstraintUnique("010"
							, ErrorMessageConstraint.GetUniqueIdMessage2("予約伝票通知ユーザー"));
						break;
					default:
						throw;
				}
				return (BusinessEntityResult<List<BEReserve>>)methodContext.
					SetConstraintError(constraintUnique);
			} catch (ReferenceConstraintException ex) {
				// Foreign-key violations all map to code "007". The debit and credit variants of
				// the same master share one case, so the message names the kind of master but not
				// the side.
				ConstraintReferenceTo constraintReferenceTo = null;
				switch (ex.Constraint) {
					case DbConstraints.FK_ReserveEntry_DrBuId:
					case DbConstraints.FK_ReserveEntry_CrBuId:
						constraintReferenceTo = new ConstraintReferenceTo(
							"007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
								Info, "部門"));
						break;

					case DbConstraints.FK_ReserveEntry_DrKmkId:
					case DbConstraints.FK_ReserveEntry_CrKmkId:
						constraintReferenceTo = new ConstraintReferenceTo(
							"007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
								Info, "勘定科目"));
						break;
					case DbConstraints.FK_ReserveEntry_DrHojoId:
					case DbConstraints.FK_ReserveEntry_CrHojoId:
						constraintReferenceTo = new ConstraintReferenceTo(
							"007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
								Info, "補助科目"));
						break;
					case DbConstraints.FK_ReserveEntry_DrTaxClassId:
					case DbConstraints.FK_ReserveEntry_CrTaxClassId:
						constraintReferenceTo = new ConstraintReferenceTo(
							"007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
								Info, "税区分"));
						break;
					case DbConstraints.FK_ReserveUser_AreaUserId:
					case DbConstraints.FK_Reserve_InputAreaUserId:
						constraintReferenceTo = new ConstraintReferenceTo(
							"007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(
								Info, "領域ユーザー"));
						break;
					default:
						throw;
				}
				return (BusinessEntityResult<List<BEReserve>>)methodContext.
					SetConstraintError(constraintReferenceTo);
			}

			return result;
		}
		#endregion

		#region 入金・出金の複数登録
		/// <summary>
		/// 入金・出金用の予約伝票の一括登録（更新）を行います。
		/// </summary>
		/// <param name="beReserveList">更新する予約伝票リスト。</param>
		/// <param name="continueInError">エラーによる処理の中断を行わない場合は TRUE。それ以外は FALSE。</param>
		/// <returns>複数エンティティ返却対応処理結果。</returns>
		/// <exception cref="TormetoException">予期せぬエラーが発生。</exception>
		[MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
		[TransactionSupport(TransactionMode.NotSupported)]
		public BEReserveResultList BatchCreateForReceive(List<BEReserve> beReserveList, bool continueInError) {
			// Creates vouchers one at a time through CreateCoreWapper and collects one
			// BusinessEntityResult per attempted voucher in resultList.Target, so the caller sees
			// successes and failures side by side. This method is marked NotSupported for
			// transactions, while CreateCoreWapper is marked RequiresNew.
			var bcReserve = new BCReserve();
			BusinessEntityResult<BEReserve> result = null;
			var resultList = new BEReserveResultList();
			var methodContext = new BCReserveMethodContext(resultList) {
				MethodCode = MethodCode_BatchCreate
			};
			// OP用
			BEOperationLog beOpLog = null;
			// CreateCore fills its own log summary only for CalledMethodType.Create, so for this
			// path one entry per successful voucher is built here. The finally block writes the
			// collected entries even if CreateCoreWapper throws, so vouchers created before the
			// exception are still logged.
			List<BEOperationLog> beOpLogList = new List<BEOperationLog>();
			var opLogFormat = "予約伝票[{0} {1}]を作成";

			try {
				// 予約伝票の登録を実施。
				beReserveList.Exists(beReserve => {
					// With continueInError false, Exists stops at the first failing voucher, and
					// later vouchers are neither attempted nor present in resultList. With true,
					// every voucher is attempted. For example, with three vouchers where the
					// second fails, false gives two results and true gives three.
					result = bcReserve.CreateCoreWapper(beReserve);
					if (result.Status == BusinessStatus.Error) {
						result.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
						// The failing input voucher is attached as Target, so the caller can tell
						// which entry in its list failed.
						result.Target = beReserve;
						resultList.Target.Add(result);
						if (continueInError) {
							return false;
						}

						return true;
					}
					resultList.Target.Add(result);
					beOpLog = new BEOperationLog {
						TargetEntityName = Info,
						Type = OperationLogType.Create,
						Summary = string.Format(opLogFormat, beReserve.Code, beReserve.Name)
					};
					beOpLogList.Add(beOpLog);
					return false;
				});
			} finally {
				//操作ログ作成
				BCCommonFactory.Instance.CreateBCOperationLog().BatchEntry(beOpLogList);
			}
			return resultList;
		}

		/// <summary>
		/// 予約伝票の一括登録を行います。
		/// </summary>
		/// <param name="beReserve">登録する予約伝票。</param>
		/// <returns>処理結果。</returns>
		/// <exception cref="TormetoException">予期せぬエラーが発生。</exception>
		[MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
		[TransactionSupport(TransactionMode.RequiresNew)]
		private BusinessEntityResult<BEReserve> CreateCoreWapper(BEReserve beReserve) {
			// Passes a null area-user dictionary, so CreateCore loads it on each call. The
			// BatchCreateForReceive type limits the checks to the hojo-combination constraint.
			return CreateCore(beReserve, null, CalledMethodType.BatchCreateForReceive);
		}

		/// <summary>
		/// 予約伝票を登録します。
		/// </summary>
		/// <param name="beReserve">登録する予約伝票。</param>
		/// <returns>処理結果。</returns>
		/// <exception cref="TormetoException">予期せぬエラーが発生。</exception>
		[MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		[OperationLogEntry(OperationLogType.Create, "予約伝票[@Code @Name]を作成", ForceTarget = true)]
		private BusinessEntityResult<BEReserve> CreateCore(BEReserve beReserve, Dictionary<int, BECommonAreaUser> areaUserDic, CalledMethodType calledType) {
			// Shared body for single creation and receive-side creation. areaUserDic lets a caller
			// supply the area-user dictionary; when it is null, RetrieveCommonAreaUser loads it
			// and a failure returns its error.
			var result = new BusinessEntityResult<BEReserve>();
			// Line numbers are assigned before any check so that
			// ExceptionConstraintNoReserveEntryLine can report the failing line.
			beReserve.SetEntryLineNumber();

			//メソッドコンテキストの設定
			var methodContext = new BCReserveMethodContext(result);
			methodContext.Target = beReserve;
			methodContext.MethodCode = MethodCode_Create;
			// 領域ユーザー情報をセット
			methodContext.CommonAreaUserDictionary = areaUserDic;
			if (methodContext.CommonAreaUserDictionary == null && !methodContext.RetrieveCommonAreaUser()) {
				result.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
				return result;
			}

			// The spec and consistency rules are skipped only for BatchCreateForReceive; see
			// CalledMethodType for the full mapping.
			if (calledType != CalledMethodType.BatchCreateForReceive) {
				// Nullチェック
				methodContext.Constraints.Add(new ExceptionConstraintNotNull());
				methodContext.Constraints.Add(new ExceptionConstraintNotNullReserveEntry());
				// 入力規則チェック
				methodContext.Constraints.Add(new ExceptionConstraintSpec());
				methodContext.Constraints.Add(new ExceptionConstraintConditionSpecReserveEntry());
				methodContext.Constraints.Add(new ExceptionConstraintConditionSpecReserveUser());
				// データ整合性エラーチェック
				methodContext.Constraints.Add(new ExceptionConstraintReserveMonth());
				methodContext.Constraints.Add(new ExceptionConstraintReserveWeedIndex());
				methodContext.Constraints.Add(new ExceptionConstraintReserveDay());
				methodContext.Constraints.Add(new ExceptionConstraintReserveWeekOfDay());
				methodContext.Constraints.Add(new ExceptionConstraintReserveMonthly());
				methodContext.Constraints.Add(new ExceptionConstraintTotalCount());
				methodContext.Constraints.Add(new ExceptionConstraintRemainCount());
				methodContext.Constraints.Add(new ExceptionConstraintNoReserveEntry());
				methodContext.Constraints.Add(new ExceptionConstraintTooReserveEntry());
				methodContext.Constraints.Add(new ExceptionConstraintNoReserveEntryLine());
				methodContext.Constraints.Add(new ExceptionConstraintUserCount());

				// Only the plain Create path loads Comp and the Kmk dictionary and adds the
				// input-lock check. A failed load returns its error before the sync lock is taken.
				if (calledType == CalledMethodType.Create) {
					if ((methodContext.Comp == null && !methodContext.RetrieveComp())
						|| (methodContext.KmkDictionary == null && !methodContext.RetrieveKmk(beReserve))
						) {
						result.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
						return result;
					}
					// 入力ロックチェック
					methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));
				}
			}

			// The hojo-combination check is added for Create and BatchCreateForReceive but not for
			// BatchCreate.
			if (calledType != CalledMethodType.BatchCreate) {
				//補助コンビネーションチェック
				methodContext.Constraints.Add(new ConstraintExistHojoCombinationReserve());
			}

			// 同期用ロック
			BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Reserve");

			// 次回予定日の更新
			beReserve.ScheduledDate = ReserveTool.GetNextScheduledDate(beReserve);
			// The lock, the ScheduledDate recalculation and this pruning all happen before
			// CheckConstraints, so ExceptionConstraintUserCount counts only users present in
			// CommonAreaUserDictionary. For example, six users with two unknown ids leave four,
			// which passes the limit of five.
			beReserve.ReserveUserList.RemoveAll(target => {
				BECommonAreaUser areaUser = null;
				return !methodContext.CommonAreaUserDictionary.TryGetValue(target.AreaUserId, out areaUser);
			});

			// 制約チェック
			result = (BusinessEntityResult<BEReserve>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error) {
				return result;
			}


			// 登録処理
			try {
				// A one-element list goes through the same BatchInsertWrapper as BatchCreate, and
				// the single returned entity becomes result.Target.
				List<BEReserve> beReserveList = DAFactory.Instance.CreateDAReserve().BatchInsertWrapper(new List<BEReserve>() { beReserve });
				result.Target = beReserveList[0];
			} catch (DuplicateKeyConstraintException ex) {
				ConstraintUnique constraintUnique = null;
				switch (ex.Constraint) {
					case DbConstraints.UK_Reserve_Code:
						// The single-voucher message builders (GetUniqueCodeMessage1,
						// GetNotExistRefMasterMessage3) take beReserve so that the error names
						// this voucher, unlike the batch messages in BatchCreate.
						constraintUnique = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beReserve));
						break;
					case DbConstraints.UK_ReserveEntry_ReserveId_LineNumber:
						// 予約伝票の主キーで検索したので該当しない
						constraintUnique = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("予約伝票内容"));
						break;
					case DbConstraints.UK_ReserveUser_ReserveId_AreaUserId:
						// 予約伝票の主キーで検索したので該当しない。
						constraintUnique = new ConstraintUnique("010"
							, ErrorMessageConstraint.GetUniqueIdMessage2("予約伝票通知ユーザー"));
						break;
					default:
						throw;
				}
				return (BusinessEntityResult<BEReserve>)methodContext.
					SetConstraintError(constraintUnique);
			} catch (ReferenceConstraintException ex) {
				ConstraintReferenceTo constraintReferenceTo = null;
				switch (ex.Constraint) {
					case DbConstraints.FK_ReserveEntry_DrBuId:
					case DbConstraints.FK_ReserveEntry_CrBuId:
						constraintReferenceTo = new ConstraintReferenceTo(
							"007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(
								Info, beReserve, "部門"));
						break;

					case DbConstraints.FK_ReserveEntry_DrKmkId:
					case DbConstraints.FK_ReserveEntry_CrKmkId:
						constraintReferenceTo = new ConstraintReferenceTo(
							"007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(
								Info, beReserve, "勘定科目"));
						break;
					case DbConstraints.FK_ReserveEntry_DrHojoId:
					case DbConstraints.FK_ReserveEntry_CrHojoId:
						constraintReferenceTo = new ConstraintReferenceTo(
							"007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(
								Info, beReserve, "補助科目"));
						break;
					case DbConstraints.FK_ReserveEntry_DrTaxClassId:
					case DbConstraints.FK_ReserveEntry_CrTaxClassId:
						constraintReferenceTo = new ConstraintReferenceTo(
							"007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(
								Info, beReserve, "税区分"));
						break;
					case DbConstraints.FK_ReserveUser_AreaUserId:
					case DbConstraints.FK_Reserve_InputAreaUserId:
						constraintReferenceTo = new ConstraintReferenceTo(
							"007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(
								Info, beReserve, "領域ユーザー"));
						break;
					default:
						throw;
				}
				return (BusinessEntityResult<BEReserve>)methodContext.
					SetConstraintError(constraintReferenceTo);
			}
			// The OperationLogEntry template on this method contains @Code and @Name. They are
			// filled only on the Create path and only after a successful insert.
			if (calledType == CalledMethodType.Create) {
				// 操作ログエントリ情報の更新
				BPContext bpContext = CallContextAccessor.GetBPContext();
				bpContext.SetOpLogSummary("@Code", beReserve.Code);
				bpContext.SetOpLogSummary("@Name", beReserve.Name);
			}
			return result;
		}
		#endregion

		#region 更新
		/// <summary>
		/// 予約伝票を更新します。
		/// </summary>
		/// <param name="beReserve">更新する予約伝票。</param>
		/// <returns>処理結果。</returns>
		/// <exception cref="TormetoException">予期せぬエラーが発生。</exception>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		public BusinessEntityResult<BEReserve> Modify(BEReserve beReserve) {
			// Follows the same shape as Create: the null check runs here, then ModifyCore runs
			// with checkConstraints true on a new instance and does the lookup, validation,
			// locking and update.
			var result = new BusinessEntityResult<BEReserve>();
			var methodContext = new BCReserveMethodContext(result) {
				Target = beReserve,
				MethodCode = MethodCode_Modify
			};

			// NULLチェック
			methodContext.Constraints.Add(new ExceptionConstraintNotNull());
			result = (BusinessEntityResult<BEReserve>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error) {
				return result;
			}

			return new BCReserve().ModifyCore(beReserve, null, true);
		}
		#endregion

		#region 予約伝票内容の同時更新
		/// <summary>
		/// 予約伝票内容の部門コード、勘定科目コード、補助コードの同時更新処理を行います。
		/// </summary>
		/// <param name="entryItemType">更新対象の種類。</param>
		/// <param name="idList">更新対象のIDリスト。</param>
		/// <param name="denial">更新対象の組み合わせが発生したときにfalse、それ以外はtrue</param>
		/// <returns>処理結果。</returns>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_GetCount + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		AccBusinessResult IBCReserveInternal.ModifyEntry_Internal(EntryItemType entryItemType,
				List<int> idList, bool denial) {
			// Rewrites master references inside stored voucher entries directly through DAReserve.
			// A null or empty idList returns an empty successful result without touching the
			// database.
			var result = new AccBusinessResult();
			if (idList == null || idList.Count == 0) {
				return result;
			}

			DAReserve daReserve = DAFactory.Instance.CreateDAReserve();
			switch (entryItemType) {
				// Kmk calls UpdateRefKmkReserve with the ids and then DeleteNotRefKmkReserve, and
				// Hojo only updates. Bu passes only idList[0] together with denial, so any further
				// ids are ignored.
				case EntryItemType.Kmk:
					// tagKmkIdに係る勘定科目の更新を行う
					daReserve.UpdateRefKmkReserve(idList);
					daReserve.DeleteNotRefKmkReserve();
					break;
				case EntryItemType.Hojo:
					// 補助科目の更新を行う
					daReserve.UpdateRefHojoReserve(idList);
					break;
				case EntryItemType.Bu:
					// buIdに係る部門の更新を行う
					daReserve.UpdateRefBuReserve(idList[0], denial);
					break;
				default:
					// Any other EntryItemType throws TormetoException before the sync log is
					// written.
					throw new TormetoException();
			}
			// The sync log for all records is written after whichever of the three updates ran.
			daReserve.WriteSyncLog_AllRecordUpdate();
			return result;
		}
		#endregion

		#region ModifyCore(更新の本体処理、名称を分けた理由は一括登録時の処理とまとめるため)
		/// <summary>
		/// 予約伝票を更新します。
		/// </summary>
		/// <param name="beReserve">更新する予約伝票。</param>
		/// <returns>処理結果。</returns>
		/// <exception cref="TormetoException">予期せぬエラーが発生。</exception>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		[OperationLogEntry(OperationLogType.Modify, "予約伝票[@Code @Name]を修正", ForceTarget = true)]
		private BusinessEntityResult<BEReserve> ModifyCore(BEReserve beReserve, List<BEAreaUser> areaUserList, bool checkConstraints) {
			// When checkConstraints is false, the entity is written as given: Comp and Kmk are not
			// loaded, and there is no validation, sync lock, ScheduledDate recalculation, user
			// pruning or log summary. Only the area-user list load, the update and Unlock run.
			var result = new BusinessEntityResult<BEReserve>();
			beReserve.SetEntryLineNumber();

			//メソッドコンテキストの設定
			var methodContext = new BCReserveMethodContext(result);
			methodContext.Target = beReserve;
			methodContext.MethodCode = MethodCode_Modify;
			methodContext.AreaUserList = areaUserList;
			// RetrieveAreaUser fills AreaUserList, which the pruning below searches. A
			// caller-supplied list skips the load.
			if (methodContext.AreaUserList == null && !methodContext.RetrieveAreaUser()) {
				result.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
				return result;
			}

			if (checkConstraints) {
				if ((methodContext.Comp == null && !methodContext.RetrieveComp())
				 || (methodContext.KmkDictionary == null && !methodContext.RetrieveKmk(beReserve))
				) {
					result.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
					return result;
				}
				// Nullチェック
				methodContext.Constraints.Add(new ExceptionConstraintNotNull());
				methodContext.Constraints.Add(new ExceptionConstraintNotNullReserveEntry());
				// 入力規則チェック
				methodContext.Constraints.Add(new ExceptionConstraintSpec());
				methodContext.Constraints.Add(new ExceptionConstraintConditionSpecReserveEntry());
				methodContext.Constraints.Add(new ExceptionConstraintConditionSpecReserveUser());
				// ConstraintBeginLock is added before ConstraintExist. The code after
				// CheckConstraints reads methodContext.Source as the stored voucher only once
				// these checks have passed.
				methodContext.Constraints.Add(new ConstraintBeginLock());
				methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beReserve)));
				// 更新不可
				methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beReserve)));
				// コードの存在チェック
				methodContext.Constraints.Add(new ExceptionConstraintCode());
				// データ整合性エラーチェック
				methodContext.Constraints.Add(new ExceptionConstraintReserveMonth());
				methodContext.Constraints.Add(new ExceptionConstraintReserveWeedIndex());
				methodContext.Constraints.Add(new ExceptionConstraintReserveDay());
				methodContext.Constraints.Add(new ExceptionConstraintReserveWeekOfDay());
				methodContext.Constraints.Add(new ExceptionConstraintReserveMonthly());
				methodContext.Constraints.Add(new ExceptionConstraintTotalCount());
				methodContext.Constraints.Add(new ExceptionConstraintRemainCount());
				methodContext.Constraints.Add(new ExceptionConstraintNoReserveEntry());
				methodContext.Constraints.Add(new ExceptionConstraintTooReserveEntry());
				methodContext.Constraints.Add(new ExceptionConstraintNoReserveEntryLine());
				methodContext.Constraints.Add(new ExceptionConstraintUserCount());

				// 入力ロックチェック
				methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));
				//補助コンビネーションチェック
				methodContext.Constraints.Add(new ConstraintExistHojoCombinationReserve());


				// 制約チェック
				result = (BusinessEntityResult<BEReserve>)methodContext.CheckConstraints();
				if (result.Status == BusinessStatus.Error) {
					return result;
				}


				// 同期用ロック
				BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Reserve");

				// 次回予定日の更新
				if (IntDate.Compare(((BEReserve)methodContext.Source).ReserveDate, beReserve.ReserveDate) != 0) {
					//日付が変更されたら次回予定日は最終登録日の取り消し
					beReserve.LastRegistDate = (IntDate)0;
				}
				// If ReserveDate differs from the stored voucher's, LastRegistDate has just been
				// reset to 0, so GetNextScheduledDate sees no previous registration.
				beReserve.ScheduledDate = ReserveTool.GetNextScheduledDate(beReserve);
				// Unlike in CreateCore, pruning here runs after validation. It removes users
				// missing from AreaUserList as well as users whose status is Skelton.
				beReserve.ReserveUserList.RemoveAll(target => {
					var areaUser = methodContext.AreaUserList.Find(areaUser => { return target.AreaUserId == areaUser.Id; });
					return (areaUser == null || areaUser.Status == AreaUserStatus.Skelton);
				});
			}

			// 更新処理
			try {
				int count = 0;
				// UpdateWrapper returns the stored entity, which becomes result.Target.
				result.Target = DAFactory.Instance.CreateDAReserve().UpdateWrapper(beReserve, out count);
			} catch (DuplicateKeyConstraintException ex) {
				// UK_Reserve_Code has no case here, so a code clash during this update is
				// rethrown; ChangeCode is the method that maps that constraint.
				ConstraintUnique constraintUnique = null;
				switch (ex.Constraint) {
					case DbConstraints.UK_ReserveEntry_ReserveId_LineNumber:
						// 予約伝票の主キーで検索したので該当しない
						constraintUnique = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("予約伝票内容"));
						break;
					case DbConstraints.UK_ReserveUser_ReserveId_AreaUserId:
						// 予約伝票の主キーで検索したので該当しない
						constraintUnique = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("予約伝票通知ユーザー"));
						break;
					default:
						throw;
				}
				return (BusinessEntityResult<BEReserve>)methodContext.
					SetConstraintError(constraintUnique);
			} catch (ReferenceConstraintException ex) {
				ConstraintReferenceTo constraintReferenceTo = null;
				switch (ex.Constraint) {
					case DbConstraints.FK_ReserveEntry_DrBuId:
					case DbConstraints.FK_ReserveEntry_CrBuId:
						constraintReferenceTo = new ConstraintReferenceTo(
							"007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beReserve, "部門"));
						break;

					case DbConstraints.FK_ReserveEntry_DrKmkId:
					case DbConstraints.FK_ReserveEntry_CrKmkId:
						constraintReferenceTo = new ConstraintReferenceTo(
							"007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beReserve, "勘定科目"));
						break;
					case DbConstraints.FK_ReserveEntry_DrHojoId:
					case DbConstraints.FK_ReserveEntry_CrHojoId:
						constraintReferenceTo = new ConstraintReferenceTo(
							"007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beReserve, "補助科目"));
						break;
					case DbConstraints.FK_ReserveEntry_DrTaxClassId:
					case DbConstraints.FK_ReserveEntry_CrTaxClassId:
						constraintReferenceTo = new ConstraintReferenceTo(
							"007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beReserve, "税区分"));
						break;
					case DbConstraints.FK_ReserveUser_AreaUserId:
					case DbConstraints.FK_Reserve_InputAreaUserId:
						constraintReferenceTo = new ConstraintReferenceTo(
							"007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beReserve, "領域ユーザー"));
						break;
					default:
						throw;
				}
				return (BusinessEntityResult<BEReserve>)methodContext.
					SetConstraintError(constraintReferenceTo);
			}
			//
			//Lock解除
			//
			methodContext.Unlock();

			// Unlock runs after a successful update for both values of checkConstraints. The log
			// summary and the old/new name detail are recorded only when constraints were checked,
			// since sourceBE comes from Source, which this method reads only on that path.
			if (checkConstraints) {
				// 操作ログエントリ情報の更新
				var sourceBE = methodContext.Source as BEReserve;
				BPContext bpContext = CallContextAccessor.GetBPContext();
				bpContext.SetOpLogSummary("@Code", beReserve.Code);
				bpContext.SetOpLogSummary("@Name", beReserve.Name);
				bpContext.CurrentOpLog.AddDetailValue("予約伝票名", sourceBE.Name, beReserve.Name);
			}

			return result;
		}
		#endregion

		#region 削除
		/// <summary>
		/// 予約伝票を削除します。
		/// </summary>
		/// <param name="beReserve">削除する予約伝票。</param>
		/// <returns>処理結果。</returns>
		/// <exception cref="TormetoException">予期せぬエラーが発生。</exception>
		[MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		public BusinessResult Erase(BEReserve beReserve) {
			// This entry point always checks constraints; EraseCore with false is the path that
			// deletes without them.
			return new BCReserve().EraseCore(beReserve, true);
		}

		/// <summary>
		/// 予約伝票を削除します。
		/// </summary>
		[MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		[OperationLogEntry(OperationLogType.Erase, "予約伝票[@Code @Name]を削除", ForceTarget = true)]
		private BusinessResult EraseCore(BEReserve beReserve, bool checkConstraints) {
			// No area-user list is loaded here, unlike in ModifyCore, because a delete does no
			// user pruning.
			var result = new BusinessResult();

			var methodContext = new BCReserveMethodContext(result);
			methodContext.Target = beReserve;
			methodContext.MethodCode = MethodCode_Erase;

			if (checkConstraints) {
				// マスタ等を使用している場合はここで取得と存在チェック
				if ((methodContext.Comp == null && !methodContext.RetrieveComp())
				 || (methodContext.KmkDictionary == null && !methodContext.RetrieveKmk(beReserve))
				) {
					result.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
					return result;
				}
				// Nullチェック
				methodContext.Constraints.Add(new ExceptionConstraintNotNull());
				// 入力規則チェック
				methodContext.Constraints.Add(new ExceptionConstraintSpec());
				// The same lock and existence pair as in ModifyCore is used, but the input-lock
				// check uses ConstraintCheckType.Erase rather than Register.
				methodContext.Constraints.Add(new ConstraintBeginLock());
				methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beReserve)));
				// 更新チェック
				methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beReserve)));

				// 入力ロックチェック
				methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Erase));

				// 制約チェック
				result = methodContext.CheckConstraints();
				if (result.Status == BusinessStatus.Error) {
					return result;
				}
			}

			//処理
			DAFactory.Instance.CreateDAReserve().DeleteWrapper(beReserve);

			//
			//Lock解除
			//
			methodContext.Unlock();

			// The log summary takes its code and name from Source, the stored voucher, rather than
			// from the argument.
			if (checkConstraints) {
				// 操作ログエントリ情報の更新
				var sourceBE = methodContext.Source as BEReserve;
				BPContext bpContext = CallContextAccessor.GetBPContext();
				bpContext.SetOpLogSummary("@Code", sourceBE.Code);
				bpContext.SetOpLogSummary("@Name", sourceBE.Name);
			}
			return result;
		}
		#endregion

		#region 検索
		/// <summary>
		/// 予約伝票を検索します。
		/// </summary>
		/// <param name="beCondition">検索条件。</param>
		/// <returns>処理結果。</returns>
		/// <exception cref="TormetoException">予期せぬエラーが発生。</exception>
		[MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		public BusinessEntityResult<List<BEReserve>> Find(BEReserveCondition beCondition) {
			// Loads area users, validates the condition, reads the vouchers, applies master-lock
			// information, and strips users that are unknown or Skelton from each voucher.
			var result = new BusinessEntityResult<List<BEReserve>>();
			var methodContext = new BCReserveMethodContext(result);
			methodContext.Condition = beCondition;
			methodContext.MethodCode = MethodCode_Find;

			if (!methodContext.RetrieveAreaUser()) {
				result.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
				return result;
			}

			methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
			result = (BusinessEntityResult<List<BEReserve>>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error) {
				return result;
			}

			// SelectWrapper runs before master locks and Kmk data are loaded because RetrieveKmk
			// takes the fetched list.
			var beReserveList = DAFactory.Instance.CreateDAReserve().SelectWrapper(beCondition);

			// マスタ等を使用している場合はここで取得と存在チェック
			if ((methodContext.MasterLocks == null && !methodContext.RetrieveMasterLocks())
			 || (methodContext.KmkDictionary == null && !methodContext.RetrieveKmk(beReserveList))
			) {
				// If either load fails, the method returns the constraint-check result without
				// setting Target.
				return result;
			}
			// GetReserveAnnounceList filters Find's results on KmkLockType and BuLockType after
			// this call has run.
			methodContext.CheckMasterLock(beReserveList);//マスタ情報
			//退会者のみ登録のユーザー省く
			if (beReserveList != null) {
				beReserveList.ForEach(beReserve => {
					beReserve.ReserveUserList.RemoveAll(reserveUser => {
						var areaUser = methodContext.AreaUserList.Find(areaUser => { return reserveUser.AreaUserId == areaUser.Id; });
						return (areaUser == null || areaUser.Status == AreaUserStatus.Skelton);
					});
				});
			}

			result.Target = beReserveList;
			return result;
		}

		/// <summary>
		/// 予約伝票を取得します。
		/// </summary>
		/// <param name="id">ID。</param>
		/// <returns>予約伝票。</returns>
		/// <exception cref="TormetoException">予期せぬエラーが発生。</exception>
		[MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		public BusinessEntityWithLockResult<BEReserve> Get(int id, bool forUpdate) {
			// Reads one voucher by id, optionally under lock, and returns the lock state in
			// ExclusiveRecord and IsRepeatedLock.
			var result = new BusinessEntityWithLockResult<BEReserve>();
			var methodContext = new BCReserveMethodContext(result);
			methodContext.TargetId = id;
			methodContext.MethodCode = MethodCode_Get;
			if (!methodContext.RetrieveAreaUser()) {
				result.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
				return result;
			}

			// With forUpdate, the lock constraint runs before the existence check; without it,
			// only existence is checked.
			if (forUpdate) {
				methodContext.Constraints.Add(new ConstraintBeginLock());
			}
			methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));
			result = (BusinessEntityWithLockResult<BEReserve>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error) {
				return result;
			}

			// The voucher comes from methodContext.Source after the existence check, not from a
			// separate DA read.
			var beReserve = (BEReserve)methodContext.Source;

			// マスタ等を使用している場合はここで取得と存在チェック
			if ((methodContext.MasterLocks == null && !methodContext.RetrieveMasterLocks())
			 || (methodContext.KmkDictionary == null && !methodContext.RetrieveKmk(beReserve))
			) {
				return result;
			}

			// CheckMasterLockHelper takes the single voucher, where Find passes its whole list to
			// CheckMasterLock.
			methodContext.CheckMasterLockHelper(beReserve);//マスタ情報
			//Null許可であることに注意
			//退会者ユーザーは除外
			if (beReserve != null) {
				beReserve.ReserveUserList.RemoveAll(reserveUser => {
					var areaUser = methodContext.AreaUserList.Find(areaUser => { return reserveUser.AreaUserId == areaUser.Id; });
					return (areaUser == null || areaUser.Status == AreaUserStatus.Skelton);
				});
			}

			result.Target = beReserve;

			// The lock details from the context are copied to the result even when forUpdate is
			// false.
			result.ExclusiveRecord = methodContext.ExclusiveRecord;
			result.IsRepeatedLock = methodContext.IsRepeatedLock;
			return result;
		}
		#endregion

		#region 検索数取得
		/// <summary>
		/// 条件に合致する予約伝票の数を取得します。
		/// </summary>
		/// <param name="beCondition">検索条件。</param>
		/// <returns>処理結果。</returns>
		/// <exception cref="TormetoException">予期せぬエラーが発生。</exception>
		[MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		public BusinessIntResult GetCount(BEReserveCondition beCondition) {
			// Only the condition spec is checked; no area users or master locks are loaded, and
			// the count comes straight from SelectCount.
			var result = new BusinessIntResult();
			BCMethodContext methodContext = new BCReserveMethodContext(result);
			methodContext.Condition = beCondition;
			methodContext.MethodCode = MethodCode_GetCount;
			methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
			result = (BusinessIntResult)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error) {
				return result;
			}

			// 取得処理
			result.BusinessValue = DAFactory.Instance.CreateDAReserve().SelectCount(beCondition);
			return result;
		}
		#endregion

		#region データ件数を取得する
		/// <summary>
		/// 予約伝票のデータ件数を取得する
		/// </summary>
		/// <returns>処理結果。</returns>
		/// <exception cref="TormetoException">予期せぬエラーが発生。</exception>
		[MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetDataCount + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		public BusinessEntityResult<EntityDataCount> GetDataCount() {
			// No context or constraints are used; the DA count is simply wrapped in a new result.
			var entityDataCount = DAFactory.Instance.CreateDAReserve().SelectDataCount();

			return new BusinessEntityResult<EntityDataCount> { Target = entityDataCount };
		}
		#endregion
		#region コード変更
		/// <summary>
		/// 予約伝票のコードを変更処理を行います。
		/// </summary>
		/// <param name="beReserve">変更する予約伝票。</param>
		/// <returns>処理結果。</returns>
		/// <exception cref="TormetoException">予期せぬエラーが発生。</exception>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ChangeCode + ExpErrCode)]
		[OperationLogEntry(OperationLogType.ChangeCode, "予約伝票[@OldCode @Name]を[@Code]にコード変更")]
		[TransactionSupport(TransactionMode.Required)]
		public BusinessEntityResult<BEReserve> ChangeCode(BEReserve beReserve) {
			// Locks the voucher and checks that it exists, as ModifyCore does, but skips the Comp
			// and Kmk loads and the voucher consistency rules. The entity then goes to
			// DAReserve.ChangeCode.
			var result = new BusinessEntityResult<BEReserve>();
			var methodContext = new BCReserveMethodContext(result);
			methodContext.Target = beReserve;
			methodContext.MethodCode = MethodCode_ChangeCode;

			// Nullチェック
			methodContext.Constraints.Add(new ExceptionConstraintNotNull());
			// 入力規則チェック
			methodContext.Constraints.Add(new ExceptionConstraintSpec());
			// 存在チェック
			methodContext.Constraints.Add(new ConstraintBeginLock());
			methodContext.Constraints.Add(new ConstraintExist(true,
				"003", ErrorMessageConstraint.GetNotExistMessage3(Info, beReserve)));
			// 更新不可
			methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beReserve)));

			// 制約チェック
			result = (BusinessEntityResult<BEReserve>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error) {
				return result;
			}

			// 更新処理
			try {
				int count = 0;
				result.Target = DAFactory.Instance.CreateDAReserve().ChangeCode(beReserve, out count);
			} catch (DuplicateKeyConstraintException ex) {
				// Only a duplicate voucher code is mapped, to code "001" with the new code in the
				// message. Any other key violation is rethrown.
				ConstraintUnique constraintUnique = null;
				switch (ex.Constraint) {
					case DbConstraints.UK_Reserve_Code:
						constraintUnique = new ConstraintUnique("001", "予約伝票 '" + beReserve.Code + "' は既に登録されています。");
						break;
					default:
						throw;
				}
				return (BusinessEntityResult<BEReserve>)methodContext.
					SetConstraintError(constraintUnique);
			}

			//
			//Lock解除
			//
			methodContext.Unlock();

			// 操作ログエントリ情報の更新
			var sourceBE = methodContext.Source as BEReserve;
			BPContext bpContext = CallContextAccessor.GetBPContext();
			// @OldCode comes from Source and @Code from the argument; together with @Name they
			// fill the OperationLogEntry template on this method.
			bpContext.SetOpLogSummary("@OldCode", sourceBE.Code);
			bpContext.SetOpLogSummary("@Name", beReserve.Name);
			bpContext.SetOpLogSummary("@Code", beReserve.Code);

			return result;
		}
		#endregion

		#region 自動仕訳内容の条件で検索
		/// <summary>
		/// 自動仕訳内容の条件で検索し、使用されている件数を取得します。
		/// </summary>
		/// <param name="entryItemType">自動仕訳の種類。</param>
		/// <param name="id">ID。</param>
		/// <returns>処理結果。</returns>
		/// <exception cref="TormetoException">予期せぬエラーが発生。</exception>
		[MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetContainMasterCount + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		public BusinessIntResult GetContainMasterCount(EntryItemType entryItemType, int id) {
			// There is no validation: entryItemType and id go straight to
			// SelectContainMasterCount, and the count is returned as BusinessValue.
			var result = new BusinessIntResult();
			result.BusinessValue = DAFactory.Instance.CreateDAReserve().SelectContainMasterCount(entryItemType, id);
			return result;
		}
		#endregion 自動仕訳内容の条件で検索

		#region メモリキャッシュ最新化
		/// <summary>
		/// キャッシュされているデータを最新化します。
		/// </summary>
		/// <returns>処理結果。</returns>
		/// <exception cref="TormetoException">予期せぬエラーが発生。</exception>
		[MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_SyncCache + ExpErrCode)]
		[TransactionSupport(TransactionMode.NotSupported)]
		public BusinessIntResult SyncCache() {
			var result = new BusinessIntResult();
			// Returns the value that DAReserve.SyncCache reports. The method is marked
			// NotSupported for transactions.
			result.BusinessValue = DAFactory.Instance.CreateDAReserve().SyncCache();
			return result;
		}
		#endregion

		#region 予約伝票の領域ユーザーの削除
		[MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_EraseReserveUser + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		AccBusinessResult IBCReserveInternal.EraseReserveUser_Internal(int areaUserUniqueId) {
			// Removes one area user from every voucher's notification list under
			// ConstraintBeginAllLocks. When the locks cannot be taken, ExclusiveLockUser is copied
			// from the context onto the error result.
			var result = new AccBusinessResult();
			var methodContext = new BCReserveMethodContext(result);
			methodContext.MethodCode = MethodCode_EraseReserveUser;

			methodContext.Constraints.Add(new ConstraintBeginAllLocks());
			result = (AccBusinessResult)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error) {
				result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
				return result;
			}

			// The affected voucher ids are read before DeleteUserByAreaUserId runs, and only those
			// vouchers get UpdateUpdateTime afterwards. With no affected voucher, the locks are
			// released and nothing is written.
			List<int> updatedReserveIdList = DAFactory.Instance.CreateDAReserve().SelectContainUsers(areaUserUniqueId, true);
			if (updatedReserveIdList == null || updatedReserveIdList.Count == 0) {
				methodContext.Unlock();
				return result;
			}
			try {
				DAFactory.Instance.CreateDAReserve().DeleteUserByAreaUserId(areaUserUniqueId);
				//削除による変更があったので、削除対象の予約伝票ユーザーの所属予約伝票の更新のみ。
				DAFactory.Instance.CreateDAReserve().UpdateUpdateTime(updatedReserveIdList);
			} catch (ReferenceConstraintException) {
				throw;
			}

			methodContext.Unlock();
			return result;
		}
		#endregion

		#region 次回予定日の更新
		/// <summary>
		/// 予約伝票を次回予定日に登録された取引として登録する。
		/// </summary>
		/// <param name="beReserve">更新する予約伝票。</param>
		/// <returns>処理結果。</returns>
		/// <exception cref="TormetoException">予期せぬエラーが発生。</exception>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateState + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		BusinessEntityResult<BEReserve> IBCReserveInternal.UpdateState_Internal(BEReserve beReserve) {
			// Records that the scheduled occurrence has been registered: LastRegistDate takes
			// ScheduledDate, RemainCount drops by one, and Modify saves the result, recomputing
			// ScheduledDate on the way.
			var result = new BusinessEntityResult<BEReserve>();
			var methodContext = new BCReserveMethodContext(result);
			methodContext.MethodCode = MethodCode_UpdateState;
			methodContext.Target = beReserve;

			// 予約伝票はDB上はテーブルレベルLockを使用しておらず、
			// メソッド呼び出し開始時にロック状態でなけれればならない、ということもない為にエンティティ状態でのチェックが必要。
			methodContext.Constraints.Add(new ExceptionConstraintReserveLocked());

			result = (BusinessEntityResult<BEReserve>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error) {
				return result;
			}

			beReserve.LastRegistDate = beReserve.ScheduledDate;
			// RemainCount never goes below zero here: 3 becomes 2, 1 becomes 0, and 0 stays 0.
			if (beReserve.RemainCount > 0) {
				beReserve.RemainCount--;
			}
			// Modify runs the full validation and the ModifyCore path, including that path's own
			// "Reserve" lock and Unlock, before this method's Unlock.
			result = this.Modify(beReserve);

			methodContext.Unlock();

			return result;
		}
		#endregion

		#region 予約伝票情報を年度更新
		/// <summary>
		/// 予約伝票情報を年度更新
		/// </summary>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateAnnual + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessEntityResult<List<BEReserve>> IBCReserveInternal.UpdateAnnual_Internal(List<BEReserve> beReserveList, bool reUpdate
			, BEComp beComp, List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEBu> beBuList,
			List<AreaUserInfo> areaUserInfoList, UpdateTaxClass updateTaxClass, Dictionary<int, BETaxClass> taxClassDict) {
			// Prepares vouchers for the annual update. Vouchers are remapped or kept as they are,
			// their schedules are advanced to beComp.StartDate, used-up ones are dropped, and the
			// rest are inserted through BatchCreate.
			var result = new BusinessEntityResult<List<BEReserve>>();
			var methodContext = new BCReserveMethodContext(result);
			methodContext.Targets = beReserveList;//予約伝票リスト
			methodContext.MethodCode = MethodCode_UpdateAnnual;

			methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEReserve>());
			if (methodContext.CheckConstraints().Status == BusinessStatus.Error) {
				return result;
			}

			// areUserInfoDic maps OrgId to AreaUserInfo so that each ReserveUser.AreaUserId can be
			// rewritten. ToDictionary throws ArgumentException if two entries share an OrgId.
			List<BEReserve> updateReserveList = new List<BEReserve>();
			//退会ユーザー号数リストを作る
			var areUserInfoDic = areaUserInfoList.ToDictionary(info => { return info.OrgId; });

			// In the re-update branch, only vouchers whose codes are not yet stored are taken, and
			// their entry master ids and user ids are rewritten from OrgId to the new ids.
			if (reUpdate) {
				BPContext bpContext = CallContextAccessor.GetBPContext();
				DatabaseCollationType currentCollation = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(bpContext.DatabaseName).BusinessValue;
				// Find(null) reads the stored vouchers. On error, the first eight characters of
				// its code are removed before the code is set as this method's constraint error,
				// and the full inner result is kept in InnerResult.
				var findResult = Find(null);
				if (findResult.Status == BusinessStatus.Error) {
					methodContext.SetConstraintError(findResult.ErrorCode.Substring(8), findResult.ErrorMessage);
					result.InnerResult = findResult;
					return result;
				}
				//findResult.Targetはcollation小文字状態のため
				var targetAreaReserves = new HashSet<string>(findResult.Target.Select(target => { return target.Code; })
					, StringTool.CreateEqualityComparer(currentCollation));

				// HashSet.Add returns false for codes already present, so FindAll keeps only new
				// codes and also drops later duplicates within beReserveList. For example, if the
				// collation's comparer ignores case, stored "A1" with incoming "a1", "B2" and "b2"
				// keeps only "B2".
				var addReserveList = beReserveList.FindAll(updateReserve => {
					return targetAreaReserves.Add(updateReserve.Code);
				});

				if (addReserveList != null) {
					updateReserveList.AddRange(addReserveList);
				}

				if (updateReserveList.Count > 0) {
					// These lookup tables are keyed by OrgId. Masters with an OrgId of 0 or below
					// are skipped, and a repeated positive OrgId would make Dictionary.Add throw.
					var beKmkDic = new Dictionary<int, BEKmk>();
					beKmkList.ForEach(target => {
						if (target.OrgId <= 0) {
							return;
						}
						beKmkDic.Add(target.OrgId, target);
					});

					var beHojoDic = new Dictionary<int, BEHojo>();
					beHojoList.ForEach(target => {
						if (target.OrgId <= 0) {
							return;
						}
						beHojoDic.Add(target.OrgId, target);
					});

					var beBuDic = new Dictionary<int, BEBu>();
					beBuList.ForEach(target => {
						if (target.OrgId <= 0) {
							return;
						}
						beBuDic.Add(target.OrgId, target);
					});

					// kmk, hojo and bu are shared across iterations, but TryGetValue sets them to
					// null on a miss, so an unmatched id becomes 0 rather than a stale earlier
					// match. For example, DrKmkId 12 with no Kmk whose OrgId is 12 becomes 0.
					BEKmk kmk = null;
					BEHojo hojo = null;
					BEBu bu = null;
					updateReserveList.ForEach(reserve => {
						reserve.ReserveEntryList.ForEach(entry => {
							if (entry.DrKmkId != 0) {
								beKmkDic.TryGetValue(entry.DrKmkId, out kmk);
								entry.DrKmkId = kmk != null ? kmk.Id : 0;
							}
							if (entry.CrKmkId != 0) {
								beKmkDic.TryGetValue(entry.CrKmkId, out kmk);
								entry.CrKmkId = kmk != null ? kmk.Id : 0;
							}
							if (entry.DrHojoId != 0) {
								beHojoDic.TryGetValue(entry.DrHojoId, out hojo);
								entry.DrHojoId = hojo != null ? hojo.Id : 0;
							}
							if (entry.CrHojoId != 0) {
								beHojoDic.TryGetValue(entry.CrHojoId, out hojo);
								entry.CrHojoId = hojo != null ? hojo.Id : 0;
							}
							if (entry.DrBuId != 0) {
								beBuDic.TryGetValue(entry.DrBuId, out bu);
								entry.DrBuId = bu != null ? bu.Id : 0;
							}
							if (entry.CrBuId != 0) {
								beBuDic.TryGetValue(entry.CrBuId, out bu);
								entry.CrBuId = bu != null ? bu.Id : 0;
							}
							// Tax class ids change only for To8Percent or To10Percent. Both leave
							// 0 as 0, and any other UpdateTaxClass value keeps the ids as they
							// are.
							if (updateTaxClass == UpdateTaxClass.To8Percent) {
								if (entry.DrTaxClassId != 0) {
									entry.DrTaxClassId = TaxClassTool.Get8PercentTaxClassId(taxClassDict, entry.DrTaxClassId);
								}
								if (entry.CrTaxClassId != 0) {
									entry.CrTaxClassId = TaxClassTool.Get8PercentTaxClassId(taxClassDict, entry.CrTaxClassId);
								}
							} else if (updateTaxClass == UpdateTaxClass.To10Percent) {
								entry.DrTaxClassId = entry.DrTaxClassId != 0 ? TaxClassTool.Get10PercentTaxClassId(taxClassDict, entry.DrTaxClassId) : 0;
								entry.CrTaxClassId = entry.CrTaxClassId != 0 ? TaxClassTool.Get10PercentTaxClassId(taxClassDict, entry.CrTaxClassId) : 0;
							}


						});
						// Except for MovingDate, the schedule is stepped forward until it reaches
						// beComp.StartDate. Each step before the start records LastRegistDate and
						// uses one RemainCount, and GetNextScheduledDate is called after
						// LastRegistDate has moved. For example, RemainCount 3 with d1 and d2
						// before StartDate and d3 after it ends with LastRegistDate d2,
						// RemainCount 1 and ScheduledDate d3; with RemainCount 0, the date is left
						// alone.
						if (reserve.Type != ReserveJournalType.MovingDate) {
							var scheduledDate = reserve.ScheduledDate;
							if (reserve.RemainCount > 0) {
								while (scheduledDate < beComp.StartDate) {
									reserve.LastRegistDate = scheduledDate;
									reserve.RemainCount--;
									// When the count runs out, the loop stops, leaving
									// ScheduledDate at the last consumed date.
									if (reserve.RemainCount == 0) {
										break;
									}
									scheduledDate = ReserveTool.GetNextScheduledDate(reserve);
								}
							}
							reserve.ScheduledDate = scheduledDate;
						}
						// Each user's AreaUserId is rewritten from an OrgId key to the AreaUser.Id
						// held in areUserInfoDic.
						AreaUserInfo areaUserInfo = null;
						reserve.ReserveUserList.ForEach(user => {
							areUserInfoDic.TryGetValue(user.AreaUserId, out areaUserInfo);//引数がキーになるような指定をしているため確実にTrueのため戻り値は無視
							user.AreaUserId = areaUserInfo.AreaUser.Id;
						});
					});
				}
			} else {
				// Without reUpdate, every voucher is kept and only the schedule and user ids
				// change; entry master ids and tax classes are not remapped.
				updateReserveList.AddRange(beReserveList);
				updateReserveList.ForEach(reserve => {
					if (reserve.Type != ReserveJournalType.MovingDate) {
						var scheduledDate = reserve.ScheduledDate;
						if (reserve.RemainCount > 0) {
							while (scheduledDate < beComp.StartDate) {
								reserve.LastRegistDate = scheduledDate;
								reserve.RemainCount--;
								if (reserve.RemainCount == 0) {
									break;
								}
								scheduledDate = ReserveTool.GetNextScheduledDate(reserve);
							}
						}
						reserve.ScheduledDate = scheduledDate;
					}
					AreaUserInfo areaUserInfo = null;
					reserve.ReserveUserList.ForEach(user => {
						areUserInfoDic.TryGetValue(user.AreaUserId, out areaUserInfo);//引数がキーになるような指定をしているため確実にTrueのため戻り値は無視
						user.AreaUserId = areaUserInfo.AreaUser.Id;
					});
				});
			}
			// Drops used-up vouchers (a positive TotalCount with RemainCount 0) and MovingDate
			// vouchers scheduled before beComp.StartDate. For example, TotalCount 12 with
			// RemainCount 0 is dropped, while TotalCount 0 with RemainCount 0 is kept.
			updateReserveList.RemoveAll(beReserve => { return (beReserve.TotalCount > 0 && beReserve.RemainCount == 0)
				|| (beReserve.Type == ReserveJournalType.MovingDate && beReserve.ScheduledDate < beComp.StartDate); });
			// BatchCreate runs its full validation and takes its own "Reserve" lock. On error, its
			// code is cut by eight characters and the full result is kept in InnerResult, as for
			// Find above.
			var batchResult = BatchCreate(updateReserveList);
			if (batchResult.Status == BusinessStatus.Error) {
				methodContext.SetConstraintError(batchResult.ErrorCode.Substring(8), batchResult.ErrorMessage);
				result.InnerResult = batchResult;
				return result;
			}
			result.Target = batchResult.Target;
			return result;
		}
		#endregion

		#region 予約伝票一括削除
		/// <summary>
		/// 予約伝票の削除を行います。
		/// </summary>
		/// <returns>処理結果。</returns>
		[MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_BatchErase + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		AccBusinessResult IBCReserveInternal.BatchErase_Internal() {
			// Deletes all vouchers through BatchDelete under ConstraintBeginAllLocks. If the locks
			// cannot be taken, nothing is deleted and ExclusiveLockUser is copied from the
			// context.
			var result = new AccBusinessResult();
			var methodContext = new BCReserveMethodContext(result);
			methodContext.MethodCode = MethodCode_BatchErase;
			methodContext.Constraints.Add(new ConstraintBeginAllLocks());
			result = (AccBusinessResult)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error) {
				result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
				return result;
			}

			// 予約伝票の削除
			DAFactory.Instance.CreateDAReserve().BatchDelete();

			methodContext.Unlock();

			return result;
		}
		#endregion



		#region 予約件名確認処理
		/// <summary>
		/// 予約伝票配列を取得します。
		/// </summary>
		/// <returns>予約伝票リスト</returns>
		[MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_GetReserveAnnounceList + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		public BusinessEntityResult<List<BEReserve>> GetReserveAnnounceList()
		{
			// Builds the list of vouchers to announce to the logged-on user. It refreshes the Comp
			// and area-user caches, asks for vouchers up to the user's ReserveAnnounce day count
			// from today, and keeps those whose Kmk and Bu lock types are None. Target starts as
			// an empty list, so the early no-match return still yields an empty list.
			var reserveResult = new BusinessEntityResult<List<BEReserve>>();
			reserveResult.Target = new List<BEReserve>();

            // 業務固有共通情報の更新
            BusinessIntResult compResult = BCFactory.Instance.CreateBCComp().SyncCache();
            if (compResult.Status == BusinessStatus.Error)
            {
                reserveResult.SetErrorInfo(compResult.ErrorCode, compResult.ErrorMessage);
                return reserveResult;
            }

            // ローカルマスタの更新
            var localMasterSyncCacher = new BCReportLocalMastersSyncCacher();
            localMasterSyncCacher.SyncCachers.Add(new AreaUserSyncCacher());
            if (!localMasterSyncCacher.SyncCacheLocalMasters())
            {
                // The local-master cacher's error code is cut by eight characters, and its full
                // result is kept in InnerResult.
                reserveResult.SetErrorInfo(localMasterSyncCacher.Result.ErrorCode.Substring(8),
                    localMasterSyncCacher.Result.ErrorMessage);
                reserveResult.InnerResult = localMasterSyncCacher.Result;
                return reserveResult;
            }
			var compBEResult = BCFactory.Instance.CreateBCComp().GetCache();
			if (compBEResult.Status == BusinessStatus.Error)
			{
				reserveResult.SetErrorInfo(compBEResult.ErrorCode, compBEResult.ErrorMessage);
				return reserveResult;
			}
			// Comp's EndDate, today plus ReserveAnnounce days and the user's id are passed to
			// SelectReserveAnnounceList. For example, ReserveAnnounce 7 gives an end date seven
			// days after today.
			var targetTerm = compBEResult.Target.EndDate;

			// 領域ユーザー情報取得
			var areaUserResult = BCFactory.Instance.CreateBCAreaUser()
				.Find(new BEAreaUserCondition()
				{
					UserId = CallContextAccessor.GetBPContext().LogOnUserId,
					ByCache = true
				});
			if (areaUserResult.Status == BusinessStatus.Error)
			{
				reserveResult.SetErrorInfo(areaUserResult.ErrorCode, areaUserResult.ErrorMessage);
				return reserveResult;
			}
			// Only the first area user found for the logged-on user id is used.
			BEAreaUser beAreaUser = areaUserResult.Target[0];
			var announceDate = beAreaUser.ReserveAnnounce;
			var endDate = IntDate.Today.AddDays(announceDate);
			var idList = DAFactory.Instance.CreateDAReserve().SelectReserveAnnounceList(
				targetTerm, endDate, beAreaUser.Id);

			if (idList.Count == 0)
			{
				return reserveResult;
			}
			var bePortalReserve = new BEReserveCondition();
			bePortalReserve.IdOperator = WhereQueryOperator.In;

			// Ids are split into chunks of at most 2000 for the In condition. For example, 4500
			// ids give chunks starting at 0, 2000 and 4000 with sizes 2000, 2000 and 500, and
			// chunkCount ends at 3.
			int maxCount = idList.Count;
			int chunkCount = 0;
			List<List<int>> idlistList = new List<List<int>>();
			while (chunkCount * 2000 < maxCount)
			{
				var startindex = chunkCount * 2000;
				var count = 2000;
				if (startindex + count > maxCount)
				{
					count = (maxCount - startindex);
				}
				idlistList.Add(idList.GetRange(startindex, count));
				chunkCount++;
			}
			// 予約伝票情報を取得する
			for (var loop = 0; loop < chunkCount; loop++)
			{
				// One condition object is reused, and IdCollection is cleared before each chunk so
				// that ids do not accumulate. Each chunk runs through Find, which also strips
				// unknown or Skelton users and applies the master-lock information.
				bePortalReserve.IdCollection.Clear();
				bePortalReserve.IdCollection.AddRange(idlistList[loop]);
				BusinessEntityResult<List<BEReserve>> result = Find(bePortalReserve);
				if (result.Status == BusinessStatus.Error)
				{
					reserveResult.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
					return reserveResult;
				}

				var checkList = result.Target.FindAll(delegate (BEReserve beReserve)
				{
					// Only vouchers whose account and department masters are both unlocked
					// (None) are announced.
					return beReserve.KmkLockType == MasterLockType.None && beReserve.BuLockType == MasterLockType.None;
				});
				if (checkList != null)
				{
					reserveResult.Target.AddRange(checkList);
				}
			}

			return reserveResult;
		}
		#endregion

		#region 5%の税区分を8％に変更
		/// <summary>
		/// 予約伝票の5％の税区分を8％に変更
		/// </summary>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Update5PercentTaxClass + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		AccBusinessResult IBCReserveInternal.Update5PercentTaxClass_Internal()
		{
			// Rewrites tax classes for all vouchers under ConstraintBeginAllLocks. If
			// Update5PercentTaxClass throws, the locks are released before the exception
			// propagates; the sync log is written only after success.
			var accResult = new AccBusinessResult();
			var methodContext = new BCReserveMethodContext(accResult);
			methodContext.MethodCode = MethodCode_Update5PercentTaxClass;

			methodContext.Constraints.Add(new ConstraintBeginAllLocks());
			accResult = (AccBusinessResult)methodContext.CheckConstraints();
			if (accResult.Status == BusinessStatus.Error)
			{
				accResult.ExclusiveLockUser = methodContext.ExclusiveLockUser;
				return accResult;
			}
			// 予約伝票内容テーブルの税区分を8％に更新
			try
			{
				DAFactory.Instance.CreateDAReserve().Update5PercentTaxClass();
			}
			catch
			{
				methodContext.Unlock();
				throw;
			}
			DAFactory.Instance.CreateDAReserve().WriteSyncLog_AllRecordUpdate();

			methodContext.Unlock();

			return accResult;
		}
		#endregion

		#region 8%の税区分を5%に変更
		/// <summary>
		/// 予約伝票の税区分を10％から8％に変更（残り分5％）
		/// </summary>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Update8PercentTaxClass + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		AccBusinessResult IBCReserveInternal.Update8PercentTaxClass_Internal() {
			// Delegates entirely to Master.Reserve.Update8PercentTaxClassInternalMethodContext
			// with this method's code.
			return new Master.Reserve.Update8PercentTaxClassInternalMethodContext(
				MethodCode_Update8PercentTaxClass).Execute();
		}
		#endregion

		#region Nullチェック
		/// <summary>
		/// Fails with TormetoBCException when any element of ReserveEntryList is null. A Target
		/// that is not a BEReserve passes silently, as it does in each constraint below.
		/// </summary>
		internal sealed class ExceptionConstraintNotNullReserveEntry : IBusinessConstraint {
			private const string ErrorMessage = "予約伝票 '{0} {1}' に予約伝票内容を指定してください。";
			#region IBusinessConstraint メンバ
			/// <summary>
			/// 処理内容を実装します。
			/// </summary>
			/// <param name="methodContext">
			/// BCメソッドコンテキスト。
			/// </param>
			public void Check(BCMethodContext methodContext) {
				var beReserve = methodContext.Target as BEReserve;
				if (beReserve == null) {
					return;
				}
				// 予約伝票内容リストの中身が null の場合はエラー
				if (beReserve.ReserveEntryList.Find(entry => entry == null) != null) {
					throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("自動仕訳内容"));
				}
			}
			#endregion
		}
		#endregion

		#region 処理制約チェック
		/// <summary>
		/// A Monthly voucher requires a Month other than None, and Weekly, Daily and MovingDate
		/// vouchers must leave Month at None. Other types are not checked here.
		/// </summary>
		internal sealed class ExceptionConstraintReserveMonth : IBusinessConstraint {
			private const string ErrorMessage = "予約伝票 '{0} {1}' の予約月に誤りがあります。";
			/// <summary>
			/// 処理内容を実装します。
			/// </summary>
			/// <param name="methodContext">
			/// BCメソッドコンテキスト。
			/// </param>
			public void Check(BCMethodContext methodContext) {
				var beReserve = methodContext.Target as BEReserve;
				if (beReserve == null) {
					return;
				}
				// 予約種別と予約月の組み合わせが誤っている場合はエラー
				if ((beReserve.Type == ReserveJournalType.Monthly && beReserve.Month == MonthFlags.None) ||
					((beReserve.Type == ReserveJournalType.Weekly || beReserve.Type == ReserveJournalType.Daily || beReserve.Type == ReserveJournalType.MovingDate) &&
					beReserve.Month != MonthFlags.None)) {
					throw new TormetoBCException(string.Format(ErrorMessage, beReserve.Code, beReserve.Name));
				}
			}
		}

		/// <summary>
		/// Weekly, Daily and MovingDate vouchers must leave WeekIndex at None. For Monthly, the
		/// WeekIndex rules live in ExceptionConstraintReserveMonthly.
		/// </summary>
		internal sealed class ExceptionConstraintReserveWeedIndex : IBusinessConstraint {
			private const string ErrorMessage = "予約伝票 '{0} {1}' の予約週に誤りがあります。";
			/// <summary>
			/// 処理内容を実装します。
			/// </summary>
			/// <param name="methodContext">
			/// BCメソッドコンテキスト。
			/// </param>
			public void Check(BCMethodContext methodContext) {
				var beReserve = methodContext.Target as BEReserve;
				if (beReserve == null) {
					return;
				}
				// 予約種別と週の組み合わせが誤っている場合はエラー
				if (beReserve.Type == ReserveJournalType.Weekly || beReserve.Type == ReserveJournalType.Daily || beReserve.Type == ReserveJournalType.MovingDate) {
					if (beReserve.WeekIndex != WeekIndexFlags.None) {
						throw new TormetoBCException(string.Format(ErrorMessage, beReserve.Code, beReserve.Name));
					}
				}
			}
		}

		/// <summary>
		/// Weekly, Daily and MovingDate vouchers must leave Day at None. For Monthly, the Day rules
		/// live in ExceptionConstraintReserveMonthly.
		/// </summary>
		internal sealed class ExceptionConstraintReserveDay : IBusinessConstraint {
			private const string ErrorMessage = "予約伝票 '{0} {1}' の予約日にちに誤りがあります。";
			/// <summary>
			/// 処理内容を実装します。
			/// </summary>
			/// <param name="methodContext">
			/// BCメソッドコンテキスト。
			/// </param>
			public void Check(BCMethodContext methodContext) {
				var beReserve = methodContext.Target as BEReserve;
				if (beReserve == null) {
					return;
				}
				// 予約種別と日の組み合わせが誤っている場合はエラー
				if (beReserve.Type == ReserveJournalType.Weekly || beReserve.Type == ReserveJournalType.Daily || beReserve.Type == ReserveJournalType.MovingDate) {
					if (beReserve.Day != Days.None) {
						throw new TormetoBCException(string.Format(ErrorMessage, beReserve.Code, beReserve.Name));
					}
				}
			}
		}

		/// <summary>
		/// A Weekly voucher needs a DayOfWeek other than None, while Daily and MovingDate vouchers
		/// must leave it at None.
		/// </summary>
		internal sealed class ExceptionConstraintReserveWeekOfDay : IBusinessConstraint {
			private const string ErrorMessage = "予約伝票 '{0} {1}' の予約曜日に誤りがあります。";
			/// <summary>
			/// 処理内容を実装します。
			/// </summary>
			/// <param name="methodContext">
			/// BCメソッドコンテキスト。
			/// </param>
			public void Check(BCMethodContext methodContext) {
				var beReserve = methodContext.Target as BEReserve;
				if (beReserve == null) {
					return;
				}
				// 予約種別と曜日の組み合わせが誤っている場合はエラー
				if ((beReserve.Type == ReserveJournalType.Weekly && beReserve.DayOfWeek == DayOfWeekFlags.None) ||
					((beReserve.Type == ReserveJournalType.Daily || beReserve.Type == ReserveJournalType.MovingDate) &&
					beReserve.DayOfWeek != DayOfWeekFlags.None)) {
					throw new TormetoBCException(string.Format(ErrorMessage, beReserve.Code, beReserve.Name));
				}
			}
		}

		/// <summary>
		/// For Monthly, exactly two shapes pass: WeekIndex and DayOfWeek both set with Day at None,
		/// or Day set with the other two at None. All three at None fails, all three set fails, and
		/// WeekIndex without DayOfWeek (or the reverse) fails.
		/// </summary>
		internal sealed class ExceptionConstraintReserveMonthly : IBusinessConstraint {
			/// <summary>
			/// 処理内容を実装します。
			/// </summary>
			/// <param name="methodContext">
			/// BCメソッドコンテキスト。
			/// </param>
			public void Check(BCMethodContext methodContext) {
				var beReserve = methodContext.Target as BEReserve;
				if (beReserve == null) {
					return;
				}
				// 毎月を指定していて、週と曜日、日にちのどちらか一方を指定していない、または
				// 週と曜日、日にちの両方を指定している場合はエラー
				if ((beReserve.Type == ReserveJournalType.Monthly &&
					((beReserve.WeekIndex == WeekIndexFlags.None && beReserve.DayOfWeek == DayOfWeekFlags.None && beReserve.Day == Days.None) ||
					(beReserve.WeekIndex != WeekIndexFlags.None && beReserve.DayOfWeek != DayOfWeekFlags.None && beReserve.Day != Days.None) ||
					(beReserve.WeekIndex == WeekIndexFlags.None && beReserve.DayOfWeek != DayOfWeekFlags.None) ||
					(beReserve.WeekIndex != WeekIndexFlags.None && beReserve.DayOfWeek == DayOfWeekFlags.None)))) {
					throw new TormetoBCException("予約伝票 '" + beReserve.Code + " " + beReserve.Name + "' の予約種別に [毎月] が設定されています。" + Environment.NewLine
						+ "予約週と予約曜日、または予約日にちのどちらか一方を指定してください。");
				}
			}
		}

		/// <summary>
		/// MovingDate vouchers must have TotalCount 0; other types accept any TotalCount here.
		/// </summary>
		internal sealed class ExceptionConstraintTotalCount : IBusinessConstraint {
			/// <summary>
			/// 処理内容を実装します。
			/// </summary>
			/// <param name="methodContext">BCメソッドコンテキスト。</param>
			public void Check(BCMethodContext methodContext) {
				var beReserve = methodContext.Target as BEReserve;
				if (beReserve == null) {
					return;
				}
				// 1回の場合に総回数が0以外の場合はエラー
				if (beReserve.Type == ReserveJournalType.MovingDate && beReserve.TotalCount != 0) {
					throw new TormetoBCException(string.Format("予約伝票 '{0} {1}' の予約種別に [１回] が設定されています。" + Environment.NewLine + "総回数に '0' を指定してください。"
						, beReserve.Code, beReserve.Name));
				}
			}

		}
		/// <summary>
		/// RemainCount may not exceed TotalCount. For example, TotalCount 12 with RemainCount 12
		/// passes, 12 with 13 fails, and TotalCount 0 passes only with a RemainCount of 0 or below.
		/// </summary>
		internal sealed class ExceptionConstraintRemainCount : IBusinessConstraint {
			private const string ErrorMessage = "予約伝票 '{0} {1}' の残り回数 '{2}' が総回数 '{3}' を超えているため、登録できません。";
			/// <summary>
			/// 処理内容を実装します。
			/// </summary>
			/// <param name="methodContext">
			/// BCメソッドコンテキスト。
			/// </param>
			public void Check(BCMethodContext methodContext) {
				var beReserve = methodContext.Target as BEReserve;
				if (beReserve == null) {
					return;
				}
				if (beReserve.TotalCount < beReserve.RemainCount) {
					throw new TormetoBCException(string.Format(ErrorMessage, beReserve.Code, beReserve.Name, beReserve.RemainCount, beReserve.TotalCount));
				}
			}
		}

		/// <summary>
		/// An empty ReserveEntryList fails; any entry count from one upward passes this rule.
		/// </summary>
		internal sealed class ExceptionConstraintNoReserveEntry : IBusinessConstraint {
			private const string ErrorMessage = "予約伝票 '{0} {1}' に予約伝票内容を指定してください。";
			void IBusinessConstraint.Check(BCMethodContext methodContext) {
				var beReserve = methodContext.Target as BEReserve;
				if (beReserve == null) {
					return;
				}
				// 予約伝票内容が ０ 件の場合はエラー
				if (beReserve.ReserveEntryList.Count == 0) {
					throw new TormetoBCException(string.Format(ErrorMessage, beReserve.Code, beReserve.Name));
				}
			}
		}

		/// <summary>
		/// Up to 999 entries pass, and 1000 entries fail.
		/// </summary>
		internal sealed class ExceptionConstraintTooReserveEntry : IBusinessConstraint {
			private const string ErrorMessage = "予約伝票 '{0} {1}' の予約伝票内容が999件を超えているため、登録できません。";
			/// <summary>
			/// 処理内容を実装します。
			/// </summary>
			/// <param name="methodContext">BCメソッドコンテキスト。</param>
			void IBusinessConstraint.Check(BCMethodContext methodContext) {
				var beReserve = methodContext.Target as BEReserve;
				if (beReserve == null) {
					return;
				}
				// 予約伝票内容が 999 件を超えている場合はエラー
				if (beReserve.ReserveEntryList.Count > 999) {
					throw new TormetoBCException(String.Format(ErrorMessage, beReserve.Code, beReserve.Name));
				}
			}
		}

		/// <summary>
		/// Finds the first entry whose Dr and Cr Kmk ids are both 0, or where one side has no Kmk
		/// but has a Hojo or Bu. That entry's LineNumber, set earlier by SetEntryLineNumber, goes
		/// into the message. For example, DrKmkId 5 with an empty credit side passes, while DrKmkId
		/// 5 with CrKmkId 0 and CrBuId 3 fails.
		/// </summary>
		internal sealed class ExceptionConstraintNoReserveEntryLine : IBusinessConstraint {
			private const string ErrorMessage = "予約伝票 '{0} {1}' の{2}行目に [勘定科目] を指定してください。";
			/// <summary>
			/// 処理内容を実装します。
			/// </summary>
			/// <param name="methodContext">
			/// BCメソッドコンテキスト。
			/// </param>
			void IBusinessConstraint.Check(BCMethodContext methodContext) {
				var beReserve = methodContext.Target as BEReserve;
				if (beReserve == null) {
					return;
				}
				var checkReserve = beReserve.ReserveEntryList.Find(entry => {
					//補助のみ入っている場合は画面上から入力が間違っているので、補助は除外する
					if (entry.DrKmkId == 0 && entry.CrKmkId == 0) {
						return true;
					} else if ((entry.DrKmkId == 0 && (entry.DrHojoId != 0 || entry.DrBuId != 0))
						|| (entry.CrKmkId == 0 && (entry.CrHojoId != 0 || entry.CrBuId != 0))) {
						return true;
					}
					return false;
				});
				if (checkReserve != null) {
					throw new TormetoBCException(String.Format(ErrorMessage, beReserve.Code, beReserve.Name, checkReserve.LineNumber));
				}
			}
		}

		/// <summary>
		/// At most five notification users pass, and six fail. The count is taken when the check
		/// runs, which is after pruning in CreateCore but before pruning in BatchCreate and
		/// ModifyCore.
		/// </summary>
		internal sealed class ExceptionConstraintUserCount : IBusinessConstraint {
			private const string ErrorMessage = "予約伝票 '{0} {1}' の予約伝票通知ユーザーが5人を超えているため、登録できません。";
			/// <summary>
			/// 処理内容を実装します。
			/// </summary>
			/// <param name="methodContext">BCメソッドコンテキスト。</param>
			public void Check(BCMethodContext methodContext) {
				var beReserve = methodContext.Target as BEReserve;
				if (beReserve == null) {
					return;
				}
				if (beReserve.ReserveUserList.Count > 5) {
					throw new TormetoBCException(String.Format(ErrorMessage, beReserve.Code, beReserve.Name));
				}
			}
		}
		#endregion

		#region 入力規則チェック
		/// <summary>
		/// Each entry's own Validate decides. The first invalid entry throws, with its
		/// GetInvalidMessage text appended to the spec message.
		/// </summary>
		internal sealed class ExceptionConstraintConditionSpecReserveEntry : IBusinessConstraint {
			/// <summary>
			/// 処理内容を実装します。
			/// </summary>
			/// <param name="methodContext">
			/// BCメソッドコンテキスト。
			/// </param>
			public void Check(BCMethodContext methodContext) {
				var beReserve = methodContext.Target as BEReserve;
				if (beReserve == null) {
					return;
				}
				foreach (var reserveEntry in beReserve.ReserveEntryList) {
					if (reserveEntry.Validate() == false) {
						throw new TormetoBCException(
							 ErrorMessageException.GetSpecMessage("予約伝票内容") + Environment.NewLine + reserveEntry.GetInvalidMessage());
					}
				}
			}
		}

		
		/// <summary>
		/// Each ReserveUser's own Validate decides. The first invalid user throws, with its
		/// GetInvalidMessage text appended to the spec message.
		/// </summary>
		internal sealed class ExceptionConstraintConditionSpecReserveUser : IBusinessConstraint {
			/// <summary>
			/// 処理内容を実装します。
			/// </summary>
			/// <param name="methodContext">
			/// BCメソッドコンテキスト。
			/// </param>
			public void Check(BCMethodContext methodContext) {
				var beReserve = methodContext.Target as BEReserve;
				if (beReserve == null) {
					return;
				}
				foreach (var reserveUser in beReserve.ReserveUserList) {
					if (reserveUser.Validate() == false) {
						throw new TormetoBCException(
							 ErrorMessageException.GetSpecMessage("予約伝票通知ユーザー") + Environment.NewLine + reserveUser.GetInvalidMessage());
					}
				}
			}
		}
		#endregion

		#region 予約伝票ロックチェック
		internal class ExceptionConstraintReserveLocked : IBusinessConstraint {
			/// <summary>
			/// Asks the exclusive-record BC whether the caller holds the lock named lockName for
			/// id. A result whose status is not Completed counts as not holding the lock.
			/// </summary>
			private bool CheckCore(string lockName, int id) {
				var beExclusiveRecord = new BEExclusiveRecord { Name = lockName, TargetId = id };
				var result = BCCommonFactory.Instance.CreateBCExclusiveRecord().IsCallerLocking(beExclusiveRecord, true);

				var isCallerLocking = false;
				if (result.Status == BusinessStatus.Completed) {
					isCallerLocking = result.BusinessValue;
				}
				return isCallerLocking;
			}
			#region IBusinessConstraint メンバ
			/// <summary>
			/// 処理内容を実装します。
			/// </summary>
			/// <param name="methodContext">
			/// BCメソッドコンテキスト。
			/// </param>
			public void Check(BCMethodContext methodContext) {
				// Throws a TormetoBCException at Warning level when the caller does not hold the
				// "Reserve" lock for this voucher's Id.
				var beReserve = methodContext.Target as BEReserve;
				if (beReserve == null) {
					return;
				}
				var isCallerLocking = CheckCore("Reserve", beReserve.Id);
				if (!isCallerLocking) {
					throw new TormetoBCException(ErrorMessageException.GetNotLocked, EventLogEntryType.Warning);
				}
			}
			#endregion
		}
		#endregion



		#region 補助科目組み合わせチェック
		internal sealed class ConstraintExistHojoCombinationReserve : IBusinessConstraint {
			private const string ErrorCode = "007";
			/// <summary>
			/// 処理内容を実装します。
			/// </summary>
			/// <param name="methodContext">BCメソッドコンテキスト。</param>
			public void Check(BCMethodContext methodContext) {
				// Each entry's nonzero DrHojoId and CrHojoId must appear in HojoDictionary as a
				// (hojo id, kmk id) pair with the same side's Kmk id; for example, DrHojoId 4 with
				// DrKmkId 10 needs the pair (4, 10). A failing entry records error "007" through
				// SetConstraintError instead of throwing. When RetrieveHojo returns false, this
				// check adds no error of its own.
				var context = methodContext as BCReserveMethodContext;
				var entity = context.Target as BEReserve;
				if (entity == null) {
					return;
				}

				if (!context.RetrieveHojo(entity)) {
					return;
				}
				if (entity.ReserveEntryList.Find(entry => {
					var isChecked = true;
					if (entry.DrHojoId != 0) {
						isChecked = context.HojoDictionary.Contains(new KeyValuePair<int, int>(entry.DrHojoId, entry.DrKmkId));
					}
					if (isChecked == false) {
						return true;
					}
					if (entry.CrHojoId != 0) {
						isChecked = context.HojoDictionary.Contains(new KeyValuePair<int, int>(entry.CrHojoId, entry.CrKmkId));
					}
					if (isChecked == false) {
						return true;
					}
					return false;
				}) != null) {
					var errorMessage = ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, entity, "補助科目");
					methodContext.SetConstraintError(ErrorCode, errorMessage);
				}
			}
		}
		#endregion
	}
}
