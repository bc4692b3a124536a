/*
 * Reads and maintains the single company record, which every method addresses by id 1. Each method
 * follows the same sequence: it wraps a fresh result in a BCCompMethodContext, registers
 * constraint objects, and replaces its result with the one CheckConstraints returns. On Error
 * status it returns at once; otherwise it writes through DAComp and, where a lock is involved,
 * calls Unlock last. The nested constraint classes compare Target, the entity being written, with
 * Source, the stored record, which they load with Retrieve(1, false) when it is still absent. They
 * block a change by throwing TormetoBCException. Modify_Internal also pushes related changes into
 * the Bu, Kmk and common data area components before it writes the company row.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.Menu;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
	#region BCComp（実装）
	/// <summary>
	/// Deriving from ContextBoundObject lets context attributes like these apply to calls on
	/// instances. The internal contract is implemented with explicit interface members, so those
	/// methods can be called only through an IBCCompInternal reference, never on a BCComp variable.
	/// </summary>
	[ExceptionContext("会社基本情報", "BCCMP", ServerLayerType.BusinessComponent)]
	[LoggingContext]
	[SessionContext(SessionMode.Required)]
	[OperationLogContext]
	public class BCComp : ContextBoundObject, IBCComp, IBCCompInternal
	{
		#region 内部定義

		internal const string Info = "会社基本情報";
		internal const string ErrCode = "BCCMP";
		/// <summary>
		/// Suffix joined to each method code in the MethodException attributes. For example,
		/// MethodCode_Modify plus this gives "BCCMP020900".
		/// </summary>
		internal const string ExpErrCode = "900";

		/// <summary>
		/// Modify_Internal and Modify_ForeignData both use this code, so the two share one error
		/// code.
		/// </summary>
		private const string MethodCode_Modify = "BCCMP020";
		private const string MethodCode_Get = "BCCMP060";
		private const string MethodCode_GetOriginal_Internal = "BCCMP064";
		private const string MethodCode_GetCache = "BPXCP063";
		private const string MethodCode_SyncCache = "BCCMP120";
		private const string MethodCode_ChangeCodeLength = "BCCMP610";
		private const string MethodCode_UpdateDataVersion = "BCCMP900";
		private const string MethodCode_Create = "BCCMP010";
		private const string MethodCode_GetFCManageState = "BCCMP363";

		#endregion

		#region 会社基本情報更新

		/// <summary>
		/// 会社基本情報更新（IBCComp インターフェースから呼ばれます）
		/// </summary>
		/// <param name="beComp">更新内容  Get メソッド で取得した内容を含む</param>
		/// <param name="updateCommonDataArea">共通データ領域情報 を更新するかどうか</param>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessEntityResult<BEComp> IBCCompInternal.Modify_Internal(BEComp beComp, Boolean updateCommonDataArea)
		{
			var result = new BusinessEntityResult<BEComp>();

			// Target is the caller's entity. The change constraints compare it with the stored
			// record that the existence constraint loads into Source.
			var methodContext = new BCCompMethodContext(result)
			{
				Target = beComp,
				MethodCode = BCComp.MethodCode_Modify
			};

			methodContext.Constraints.Add(new ExceptionConstraintNotNull());
			methodContext.Constraints.Add(new ExceptionConstraintSpec());

			// ●存在制約
			methodContext.Constraints.Add(new ExceptionConstraintExistComp());

			// 期首日変更の制約
			methodContext.Constraints.Add(new ExceptionConstraintStartDate());

			// 期末日変更の制約
			methodContext.Constraints.Add(new ExceptionConstraintEndDate());

			// 勘定科目コード桁数変更制約
			methodContext.Constraints.Add(new ExceptionConstraintCanNotChangeKmkCodeLength());

			// 補助科目コード桁数変更制約
			methodContext.Constraints.Add(new ExceptionConstraintCanNotChangeHojoCodeLength());

			// 部門コード桁数変更制約
			methodContext.Constraints.Add(new ExceptionConstraintCanNotChangeBuCodeLength());

			// 部門グループコード桁数変更制約
			methodContext.Constraints.Add(new ExceptionConstraintCanNotChangeBuGroupCodeLength());

			// 電子帳簿保存しない=>する変更制約
			methodContext.Constraints.Add(new ExceptionConstraintEBookSaveMode());

			// The object returned here replaces the one created above. Every later early return
			// hands back this instance, with the inner result attached when a dependent component
			// fails.
			result = (BusinessEntityResult<BEComp>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			// Source is the stored record loaded by ExceptionConstraintExistComp. It is non-null
			// here because that constraint throws when the load fails.
			var source = methodContext.Source as BEComp;

			// Identity, version and the three foreign-currency fields are overwritten with stored
			// values, so whatever the caller sent for them is ignored. In this class only
			// Modify_ForeignData takes those three from caller input.
			beComp.Id = source.Id;
			beComp.Guid = source.Guid;
			beComp.DataVersion = source.DataVersion;
			beComp.SDODataVersion = source.SDODataVersion;
			beComp.ForeignCurrencyCodeLength = source.ForeignCurrencyCodeLength;    // 外貨コード桁数
			beComp.ExchangeRateCodeLength = source.ExchangeRateCodeLength;          // 為替レートコード桁数
			beComp.ExchangeRoundMode = source.ExchangeRoundMode;                    // 外貨円換算方法

			// 部門コードの桁数
			if (beComp.BuCodeLength != source.BuCodeLength)
			{
				// The department code length is changed in the department component before the
				// company record is written. Because of the Required transaction, a failure here
				// returns before the company update.
				AccBusinessResult buResult = BCFactory.Instance.CreateBCBuInternal().ChangeCodeLength_Internal(source.BuCodeLength, beComp.BuCodeLength);
				// The department change failed, so the company row is not written and no later
				// step runs.
				if (buResult.Status == BusinessStatus.Error)
				{
					// A lock error from BCBUM becomes constraint error "002", and the message
					// names the user holding the lock. That user is looked up from the
					// ExclusiveLockUser id carried on the inner result.
					if (buResult.ErrorCode == ErrorCode.GetErrorCodeString(FunctionType.Bu, ErrorType.LockErrorExists, "BCBUM"))
					{
						methodContext.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4("部門", BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(buResult.ExclusiveLockUser), BEComp.MasterName, "変更"));
					}
					else
					{
						// Characters 8 to 10 of the inner error code become this component's error
						// number. The inner code must therefore be at least 11 characters long, or
						// Substring throws ArgumentOutOfRangeException.
						methodContext.SetConstraintError(buResult.ErrorCode.Substring(8, 3), buResult.ErrorMessage);
					}
					result.InnerResult = buResult;
					return result;
				}
			}

			// 生産費科目の利用有無
			if (beComp.ProductionCostKmkMode != source.ProductionCostKmkMode)
			{
				// This runs only when ProductionCostKmkMode differs from the stored value. It runs
				// after any Bu change has succeeded.
				AccBusinessEntityResult<List<BEKmk>> kmkResult = BCFactory.Instance.CreateBCKmkInternal().UpdateUseMode_Internal(beComp.ProductionCostKmkMode);
				if (kmkResult.Status == BusinessStatus.Error)
				{
					// Kmk errors map three ways: a lock error becomes "002" with the lock owner's
					// name, an existence error becomes "514" with the inner message, and anything
					// else takes its number from the inner code.
					if (kmkResult.ErrorCode == ErrorCode.GetErrorCodeString(FunctionType.Kmk, ErrorType.LockErrorExists, "BCKMK"))
					{
						methodContext.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4("勘定科目", BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(kmkResult.ExclusiveLockUser), BEComp.MasterName, "変更"));
					}
					else if (kmkResult.ErrorCode == ErrorCode.GetErrorCodeString(FunctionType.Kmk, ErrorType.ExistError, "BCKMK"))
					{
						methodContext.SetConstraintError("514", kmkResult.ErrorMessage);
					}
					else
					{
						methodContext.SetConstraintError(kmkResult.ErrorCode.Substring(8, 3), kmkResult.ErrorMessage);
					}
					result.InnerResult = kmkResult;
					return result;
				}
			}

			// 国内外貨取引の変更に伴う科目・補助科目の外貨管理調整
			if (beComp.DataAreaDescription != DataAreaDescription.Overseas
					&& beComp.DomesticFCTransaction != source.DomesticFCTransaction
					&& !methodContext.AdjustFCManageKmkHojo(beComp))
			{
				// The FC adjustment applies only outside the Overseas data area and only when
				// DomesticFCTransaction changed. If AdjustFCManageKmkHojo reports false, the
				// result is returned as it stands and the company row is left unwritten.
				return result;
			}

			// The log-on data area from this context selects which common data area record is
			// rewritten.
			var bpContext = CallContextAccessor.GetBPContext();
			if (updateCommonDataArea)
			{
				// Code, Kana and Name are compared under a case-insensitive collation. A change
				// only in letter case, say "abc" to "ABC", therefore leaves the common data area
				// untouched. Term number, start date and end date must match exactly.
				if (!(StringTool.Equals(beComp.Code, source.Code, DatabaseCollationType.CaseInsensitive)
						&& StringTool.Equals(beComp.Kana, source.Kana, DatabaseCollationType.CaseInsensitive)
						&& StringTool.Equals(beComp.Name, source.Name, DatabaseCollationType.CaseInsensitive)
						&& beComp.Number == source.Number
						&& beComp.StartDate == source.StartDate
						&& beComp.EndDate == source.EndDate))
				{
					// 共通データ領域更新
					var bcCommonDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea();
					// The common data area record is modified in place and saved back. Only the
					// six company fields below are replaced.
					BECommonDataArea beCommonDataArea = bcCommonDataArea.GetByName_Internal(bpContext.LogOnDataArea, null, false);

					beCommonDataArea.CompanyCode = beComp.Code;
					beCommonDataArea.CompanyKana = beComp.Kana;
					beCommonDataArea.CompanyName = beComp.Name;
					// StartDate and EndDate are cast to int because the shared data area stores them
					// as plain integers.
					beCommonDataArea.CompanyTerm = beComp.Number;
					beCommonDataArea.CompanyTermStart = (int)beComp.StartDate;
					beCommonDataArea.CompanyTermEnd = (int)beComp.EndDate;
					// A failure here returns before the company update, in the same way as the Bu
					// and Kmk failures above.
					BusinessEntityResult<BECommonDataArea> dataAreaResult = bcCommonDataArea.Modify(beCommonDataArea);
					if (dataAreaResult.Status == BusinessStatus.Error)
					{
						methodContext.SetConstraintError(dataAreaResult.ErrorCode.Substring(8, 3), dataAreaResult.ErrorMessage);
						result.InnerResult = dataAreaResult;
						return result;
					}
				}
			}

			int rowCount = 0;
			// The entity returned by DAComp.Update becomes the result's Target. rowCount is not
			// inspected.
			result.Target = DAFactory.Instance.CreateDAComp().Update(beComp, out rowCount);

			// ●排他解除処理
			methodContext.Unlock();

			return result;
		}

		#endregion

		#region 会社基本情報取得

		/// <summary>
		/// 会社基本情報取得
		/// </summary>
		/// <param name="forUpdate">更新目的取得かどうか</param>
		/// <returns>会社基本情報の業務パラメータ　と　排他情報　のインスタンスを含む</returns>
		[MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		public BusinessEntityWithLockResult<BEComp> Get(Boolean forUpdate)
		{
			// Get always targets id 1, and only the constraints registered below run.
			var result = new BusinessEntityWithLockResult<BEComp>();
			var methodContext = new BCCompMethodContext(result)
			{
				TargetId = 1,
				MethodCode = BCComp.MethodCode_Get
			};

			// ●排他制約
			if (forUpdate)
			{
				// The lock constraint is registered only for an update read, and it runs before
				// the existence constraint. A plain read takes no lock.
				methodContext.Constraints.Add(new ConstraintBeginLock());
			}

			// ●存在制約
			methodContext.Constraints.Add(new ExceptionConstraintExistComp());

			result = (BusinessEntityWithLockResult<BEComp>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			result.Target = (BEComp)methodContext.Source;
			// The lock information from the context travels back with the entity. Get itself never
			// calls Unlock.
			result.ExclusiveRecord = methodContext.ExclusiveRecord;

			return result;
		}
		#endregion

		#region 会社基本情報取得（内部用）

		/// <summary>
		/// 会社基本情報取得（内部用）
		/// </summary>
		[MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_GetOriginal_Internal + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		BusinessEntityResult<BEComp> IBCCompInternal.GetOriginal_Internal()
		{
			var result = new BusinessEntityResult<BEComp>();
			var methodContext = new BCCompMethodContext(result)
			{
				TargetId = 1,
				MethodCode = BCComp.MethodCode_GetOriginal_Internal
			};

			// No constraints run here. If RetrieveOriginal reports false, Target stays null and no
			// error is set, so callers must test Target rather than Status.
			if (methodContext.RetrieveOriginal())
			{
				result.Target = methodContext.SourceOriginal;
			}

			return result;
		}

		#endregion

		#region キャッシュ取得

		/// <summary>
		/// キャッシュ取得
		/// </summary>
		[MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_GetCache + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		public BusinessEntityResult<BEComp> GetCache()
		{
			var result = new BusinessEntityResult<BEComp>();
			// No TargetId and no constraints are used. Source is whatever RetrieveCache loaded,
			// and its return value is ignored. The cast below yields null when Source is null and
			// throws InvalidCastException when Source holds another type.
			var methodContext = new BCCompMethodContext(result) { MethodCode = BCComp.MethodCode_GetCache };

			methodContext.RetrieveCache();
			result.Target = (BEComp)methodContext.Source;

			return result;
		}
		#endregion

		#region キャッシュ更新

		/// <summary>
		/// キャッシュ更新
		/// </summary>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_SyncCache + ExpErrCode)]
		[TransactionSupport(TransactionMode.NotSupported)]
		public BusinessIntResult SyncCache()
		{
			// The three Lap calls mark timing points around the data-access call in the log.
			AccLog.Lap("BCComp.SyncCache 1");
			var result = new BusinessIntResult();
			AccLog.Lap("BCComp.SyncCache 2");
			// The int that DAComp.SyncCache returns is passed through unchanged as BusinessValue.
			result.BusinessValue = DAFactory.Instance.CreateDAComp().SyncCache();
			AccLog.Lap("BCComp.SyncCache 3");

			return result;
		}

		#endregion

		#region コード桁数変更

		/// <summary>
		/// コード桁数変更（内部用）
		/// </summary>
		/// <param name="type">変更する科目の種別</param>
		/// <param name="codeLength">コード桁数</param>
		/// <param name="fillZero">ゼロ埋めするかどうか</param>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ChangeCodeLength + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		AccBusinessResult IBCCompInternal.ChangeCodeLength_Internal(ChangeCodeLengthType type, int codeLength, bool fillZero)
		{
			var result = new AccBusinessResult();

			var methodContext = new BCCompMethodContext(result);
			methodContext.TargetId = 1;
			methodContext.ChangeCodeLengthType = type;
			methodContext.CodeLength = codeLength;
			// Type and length are stored on the context because the range and "smaller"
			// constraints read them from there, not from this method's parameters.
			methodContext.MethodCode = BCComp.MethodCode_ChangeCodeLength;

			// ●排他制約
			// 科目・補助科目・部門マスタ・部門グループマスタ用ロック
			methodContext.Constraints.Add(new ConstraintBeginLock());

			// ●存在制約
			methodContext.Constraints.Add(new ExceptionConstraintExistComp());

			// コード桁数の制約
			methodContext.Constraints.Add(new ExceptionConstraintCodeLengthRange());

			// コード桁数を現在の値より小さくしようとした場合にエラー
			methodContext.Constraints.Add(new ExceptionConstraintCodeLengthSmaller());

			result = (AccBusinessResult)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				// On failure the lock owner is copied onto the result. This lets a caller name
				// that user, as Modify_Internal does with buResult.ExclusiveLockUser.
				result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
				return result;
			}

			var beComp = (BEComp)methodContext.Source;
			switch (type)
			{
				// The casts to short cannot truncate for accepted input, because the range
				// constraint caps every type at 10 or 6. The fill-zero flag exists only for Kmk
				// and Hojo; Bu and BuGroup store the length alone.
				case ChangeCodeLengthType.Kmk: beComp.KmkCodeLength = (short)codeLength;
					beComp.KmkCodeFillZero = fillZero;
					break;
				case ChangeCodeLengthType.Hojo: beComp.HojoCodeLength = (short)codeLength;
					beComp.HojoCodeFillZero = fillZero;
					break;
				case ChangeCodeLengthType.Bu: beComp.BuCodeLength = (short)codeLength;
					break;
				case ChangeCodeLengthType.BuGroup: beComp.BuGroupCodeLength = (short)codeLength;
					break;
				// An unlisted type gets a range of 0 to 0 in ExceptionConstraintCodeLengthRange
				// and a current length of 0 in ExceptionConstraintCodeLengthSmaller. A codeLength
				// of 0 therefore passes both checks, and the call still fails here with
				// TormetoArgumentException.
				default:
					throw new TormetoArgumentException("type に不正な値が渡されました。");
			}

			int rowCount = 0;
			// The returned entity is discarded, so the result carries only status. Unlock follows
			// the write and is skipped on every error path.
			DAFactory.Instance.CreateDAComp().Update(beComp, out rowCount);

			// ●排他解除処理
			methodContext.Unlock();

			return result;
		}

		#endregion

		#region データバージョン更新

		/// <summary>
		/// データバージョン更新
		/// </summary>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateDataVersion + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessEntityResult<BEComp> IBCCompInternal.UpdateDataVersion_Internal(BEComp beComp)
		{
			var result = new BusinessEntityResult<BEComp>();
			// Id and SDODataVersion are forced onto the caller's entity before any check runs.
			// They stay changed even if the existence constraint then fails.
			beComp.Id = 1;
			beComp.SDODataVersion = "1.0";

			// Target and MethodCode are set through the base BCMethodContext type. Only the
			// existence constraint runs, and there is no lock or Unlock.
			var methodContext = (BCMethodContext)new BCCompMethodContext(result);
			methodContext.Target = beComp;
			methodContext.MethodCode = BCComp.MethodCode_UpdateDataVersion;

			// ●存在制約
			methodContext.Constraints.Add(new ExceptionConstraintExistComp());

			result = (BusinessEntityResult<BEComp>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			int rowCount = 0;
			// DAComp.UpdateDataVersion performs this write, not Update. Its returned entity
			// becomes Target.
			result.Target = DAFactory.Instance.CreateDAComp().UpdateDataVersion(beComp, out rowCount);
			return result;
		}
		#endregion

		#region 科目コードの桁数を変更できるかどうか調べる制約
		/// <summary>
		/// 科目コードの桁数を変更できるかどうか調べる制約
		/// </summary>
		internal sealed class ExceptionConstraintCanNotChangeKmkCodeLength : IBusinessConstraint
		{
			#region IBusinessConstraint メンバ

			/// <summary>
			/// A null context, or a stored record that cannot be loaded, passes silently. The
			/// existence constraint is the one that reports a missing record.
			/// </summary>
			public void Check(BCMethodContext methodContext)
			{
				if (methodContext == null)
				{
					return;
				}

				if (methodContext.Source == null && !methodContext.Retrieve(1, false))
				{
					return;
				}

				var beCompTarget = methodContext.Target as BEComp;
				var beCompSource = methodContext.Source as BEComp;

				if (beCompTarget == null || beCompSource == null)
				{
					return;
				}

				bool check = false;
				string itemName = string.Empty;
				// A length change takes precedence over a fill-zero change for the message. If
				// both change, only the code length is named.
				if (beCompTarget.KmkCodeLength != beCompSource.KmkCodeLength)
				{
					check = true;
					itemName = "勘定科目コード桁数";
				}
				else if (beCompTarget.KmkCodeFillZero != beCompSource.KmkCodeFillZero)
				{
					check = true;
					itemName = "勘定科目０詰め";
				}

				// GetCount(null) is called only when something changed. Any registered Kmk row,
				// for example a count of 1, blocks the change.
				if (check && BCFactory.Instance.CreateBCKmk().GetCount(null).BusinessValue > 0)
				{
					throw new TormetoBCException(string.Format("勘定科目が登録されているため、{0}を変更できません。", itemName));
				}
			}

			#endregion
		}
		#endregion

		#region 補助科目コードの桁数を変更できるかどうか調べる制約
		/// <summary>
		/// 補助科目コードの桁数を変更できるかどうか調べる制約
		/// </summary>
		internal sealed class ExceptionConstraintCanNotChangeHojoCodeLength : IBusinessConstraint
		{
			#region IBusinessConstraint メンバ

			public void Check(BCMethodContext methodContext)
			{
				if (methodContext == null)
				{
					return;
				}

				if (methodContext.Source == null && !methodContext.Retrieve(1, false))
				{
					return;
				}

				var beCompTarget = methodContext.Target as BEComp;
				var beCompSource = methodContext.Source as BEComp;
				if (beCompTarget == null || beCompSource == null)
				{
					return;
				}

				bool check = false;
				string itemName = string.Empty;
				if (beCompTarget.HojoCodeLength != beCompSource.HojoCodeLength)
				{
					check = true;
					itemName = "補助科目コード桁数";
				}
				else if (beCompTarget.HojoCodeFillZero != beCompSource.HojoCodeFillZero)
				{
					check = true;
					itemName = "補助科目０詰め";
				}

				// Same rule as Kmk: with any Hojo row registered, neither the length nor the
				// zero-fill flag may change.
				if (check && BCFactory.Instance.CreateBCHojo().GetCount(null).BusinessValue > 0)
				{
					throw new TormetoBCException(string.Format("補助科目が登録されているため、{0}を変更できません。", itemName));
				}
			}

			#endregion
		}
		#endregion

		#region 部門コードの桁数を変更できるかどうか調べる制約
		/// <summary>
		/// 部門コードの桁数を変更できるかどうか調べる制約
		/// </summary>
		internal sealed class ExceptionConstraintCanNotChangeBuCodeLength : IBusinessConstraint
		{
			private const string ErrorMessage = "共通部門以外の部門が登録されているため、部門コード桁数を変更できません。";

			#region IBusinessConstraint メンバ

			/// <summary>
			/// This is an explicit interface member, so it is callable only through
			/// IBusinessConstraint. Target and Source are cast directly, and a non-BEComp value
			/// throws InvalidCastException rather than passing.
			/// </summary>
			void IBusinessConstraint.Check(BCMethodContext methodContext)
			{
				if (methodContext == null)
				{
					return;
				}

				if (methodContext.Source == null && !methodContext.Retrieve(1, false))
				{
					return;
				}

				if (((BEComp)methodContext.Target).BuCodeLength == ((BEComp)methodContext.Source).BuCodeLength)
				{
					return;
				}

				// The threshold is greater than 1, not greater than 0. With exactly one Bu row
				// registered, the length may still change, as the message's exception for the
				// common department describes.
				if (BCFactory.Instance.CreateBCBu().GetCount(null).BusinessValue > 1)
				{
					StringBuilder errorMsg = new StringBuilder();
					errorMsg.AppendFormat(ErrorMessage);
					throw new TormetoBCException(errorMsg.ToString(), System.Diagnostics.EventLogEntryType.Warning);
				}
			}

			#endregion
		}
		#endregion

		#region 部門グループコードの桁数を変更できるかどうか調べる制約
		/// <summary>
		/// 部門グループコードの桁数を変更できるかどうか調べる制約
		/// </summary>
		internal sealed class ExceptionConstraintCanNotChangeBuGroupCodeLength : IBusinessConstraint
		{
			#region IBusinessConstraint メンバ

			public void Check(BCMethodContext methodContext)
			{
				if (methodContext == null)
				{
					return;
				}

				if (methodContext.Source == null && !methodContext.Retrieve(1, false))
				{
					return;
				}

				if (((BEComp)methodContext.Target).BuGroupCodeLength == ((BEComp)methodContext.Source).BuGroupCodeLength)
				{
					return;
				}

				// Unlike Bu, a single registered BuGroup row already blocks the change.
				if (BCFactory.Instance.CreateBCBuGroup().GetCount(null).BusinessValue > 0)
				{
					throw new TormetoBCException("部門グループが登録されているため、部門グループコード桁数を変更できません。", System.Diagnostics.EventLogEntryType.Warning);
				}
			}

			#endregion
		}
		#endregion

		#region コード桁数の制約
		/// <summary>
		/// コード桁数の制約
		/// </summary>
		internal sealed class ExceptionConstraintCodeLengthRange : IBusinessConstraint
		{
			#region IBusinessConstraint メンバ

			/// <summary>
			/// コード桁数の制約
			/// </summary>
			/// <param name="methodContext"></param>
			public void Check(BCMethodContext methodContext)
			{
				var bcm = methodContext as BCCompMethodContext;
				if (bcm == null)
				{
					return;
				}

				int min = 0;
				int max = 0;
				// Allowed ranges: Kmk 3 to 10, Hojo 5 to 10, Bu and BuGroup 3 to 6. For example,
				// Hojo with length 4 fails with the message range 5 to 10. Any other type keeps 0
				// to 0.
				switch (bcm.ChangeCodeLengthType)
				{
					case ChangeCodeLengthType.Kmk:
						min = 3;
						max = 10;
						break;
					case ChangeCodeLengthType.Hojo:
						min = 5;
						max = 10;
						break;
					case ChangeCodeLengthType.Bu:
						min = 3;
						max = 6;
						break;
					case ChangeCodeLengthType.BuGroup:
						min = 3;
						max = 6;
						break;
				}

				if (bcm.CodeLength < min || bcm.CodeLength > max)
				{
					throw new TormetoBCException(string.Format("{0}コード桁数は{1}～{2}の範囲で指定してください。",
																													ChangeCodeLengthTypeEx.ToStringEx(bcm.ChangeCodeLengthType),
																													min,
																													max));
				}
			}

			#endregion
		}
		#endregion

		#region 現在のコード桁数より小さく指定できないことの制約
		/// <summary>
		/// 現在のコード桁数より小さく指定できないことの制約
		/// </summary>
		internal sealed class ExceptionConstraintCodeLengthSmaller : IBusinessConstraint
		{
			#region IBusinessConstraint メンバ

			public void Check(BCMethodContext methodContext)
			{
				var bcm = methodContext as BCCompMethodContext;
				if (bcm == null)
				{
					return;
				}

				if (bcm.Source == null && !bcm.Retrieve(1, false))
				{
					return;
				}

				var beComp = bcm.Source as BEComp;
				if (beComp == null)
				{
					return;
				}

				int currentCodeLength = 0;
				switch (bcm.ChangeCodeLengthType)
				{
					case ChangeCodeLengthType.Kmk: currentCodeLength = beComp.KmkCodeLength;
						break;
					case ChangeCodeLengthType.Hojo: currentCodeLength = beComp.HojoCodeLength;
						break;
					case ChangeCodeLengthType.Bu: currentCodeLength = beComp.BuCodeLength;
						break;
					case ChangeCodeLengthType.BuGroup: currentCodeLength = beComp.BuGroupCodeLength;
						break;
				}

				// A length may only grow or stay the same. For example, current Kmk 5 with
				// requested 4 throws, while 5 or 6 passes.
				if (bcm.CodeLength < currentCodeLength)
				{
					throw new TormetoBCException(string.Format("{0}のコード桁数を{1}桁から{2}桁に変更できません。",
																													ChangeCodeLengthTypeEx.ToStringEx(bcm.ChangeCodeLengthType),
																													currentCodeLength,
																													bcm.CodeLength));
				}
			}

			#endregion
		}
		#endregion

		#region 外貨コードの桁数を変更できるかどうか調べる制約
		/// <summary>
		/// 外貨コードの桁数を変更できるかどうか調べる制約
		/// </summary>
		internal sealed class ExceptionConstraintCanNotChangeForeignCurrencyCodeLength : IBusinessConstraint
		{
			#region IBusinessConstraint メンバ

			public void Check(BCMethodContext methodContext)
			{
				if (methodContext == null)
				{
					return;
				}

				if (methodContext.Source == null && !methodContext.Retrieve(1, false))
				{
					return;
				}

				var beCompTarget = methodContext.Target as BEComp;
				var beCompSource = methodContext.Source as BEComp;

				if (beCompTarget == null || beCompSource == null)
				{
					return;
				}

				// This constraint is registered only by Modify_ForeignData. The count is queried
				// only when the length actually differs.
				if (beCompTarget.ForeignCurrencyCodeLength != beCompSource.ForeignCurrencyCodeLength
						&& BCFactory.Instance.CreateBCForeignCurrency().GetCount(null).BusinessValue > 0)
				{
					throw new TormetoBCException("外貨が登録されているため、外貨コード桁数を変更できません。");
				}
			}

			#endregion
		}
		#endregion

		#region 為替レートコードの桁数を変更できるかどうか調べる制約
		/// <summary>
		/// 為替レートコードの桁数を変更できるかどうか調べる制約
		/// </summary>
		internal sealed class ExceptionConstraintCanNotChangeExchangeRateCodeLength : IBusinessConstraint
		{
			#region IBusinessConstraint メンバ

			public void Check(BCMethodContext methodContext)
			{
				if (methodContext == null)
				{
					return;
				}

				if (methodContext.Source == null && !methodContext.Retrieve(1, false))
				{
					return;
				}

				var beCompTarget = methodContext.Target as BEComp;
				var beCompSource = methodContext.Source as BEComp;

				if (beCompTarget == null || beCompSource == null)
				{
					return;
				}

				// This constraint is also registered only by Modify_ForeignData. Any registered
				// exchange rate blocks a length change.
				if (beCompTarget.ExchangeRateCodeLength != beCompSource.ExchangeRateCodeLength
					   && BCFactory.Instance.CreateBCExchangeRate().GetCount(null).BusinessValue > 0)
				{
					throw new TormetoBCException("為替レートが登録されているため、為替レートコード桁数を変更できません。");
				}
			}

			#endregion
		}
		#endregion

		#region 期首日変更時の制約
		/// <summary>
		/// 期首日変更時の制約
		/// </summary>
		internal sealed class ExceptionConstraintStartDate : IBusinessConstraint
		{
			/// <summary>
			/// 仕訳データが登録されている場合にエラーとする制約
			/// </summary>
			/// <param name="methodContext"></param>
			public void Check(BCMethodContext methodContext)
			{
				var bcm = methodContext as BCCompMethodContext;
				if (bcm == null)
				{
					return;
				}

				if (bcm.Source == null && !bcm.Retrieve(1, false))
				{
					return;
				}

				var beCompTarget = methodContext.Target as BEComp;
				var beCompSource = methodContext.Source as BEComp;
				if (beCompTarget == null || beCompSource == null)
				{
					return;
				}

				// 期首日が変更された場合
				if (beCompTarget.StartDate != beCompSource.StartDate)
				{
					// If the latest journal date cannot be retrieved, this constraint raises
					// nothing.
					if (!bcm.RetrieveLastJournalDate())
					{
						return;
					}

					// 仕訳データがある
					if (bcm.LastJournalDate != IntDate.Empty)
					{
						throw new TormetoBCException("仕訳データが登録されているため、期首日を変更できません。", System.Diagnostics.EventLogEntryType.Warning);
					}
				}
			}
		}
		#endregion

		#region 期末日変更時の制約
		/// <summary>
		/// 期末日変更時の制約
		/// </summary>
		internal sealed class ExceptionConstraintEndDate : IBusinessConstraint
		{
			/// <summary>
			/// 変更後の期末日より後の仕訳データがある場合にエラーとする制約
			/// </summary>
			/// <param name="methodContext"></param>
			public void Check(BCMethodContext methodContext)
			{
				var bcm = methodContext as BCCompMethodContext;
				if (bcm == null)
				{
					return;
				}

				if (bcm.Source == null && !bcm.Retrieve(1, false))
				{
					return;
				}

				BEComp target = methodContext.Target as BEComp;
				BEComp source = methodContext.Source as BEComp;
				if (target == null || source == null)
				{
					return;
				}

				// 期末日が前に変更された場合
				if (target.EndDate < source.EndDate)
				{
					if (!bcm.RetrieveLastJournalDate())
					{
						return;
					}

					// 仕訳データ日付が期末日より後にある
					if (bcm.LastJournalDate > target.EndDate)
					{
						string date = "";
						// The date in the message follows the target's KoyomiMode: Seireki
						// formatting for that mode, Wareki formatting otherwise.
						if (target.KoyomiMode == KoyomiMode.Seireki)
						{
							date = bcm.LastJournalDate.ToSeirekiString("{0:yyyy}年{0,2:%M}月{0,2:%d}日");
						}
						else
						{
							date = bcm.LastJournalDate.ToWarekiString("{0:%g}{0,2:%y}年{0,2:%M}月{0,2:%d}日");
						}
						throw new TormetoBCException(string.Format("{0}付の仕訳データが登録されています。" + Environment.NewLine +
																									"期末日を{0}より前に変更できません。", date), System.Diagnostics.EventLogEntryType.Warning);
					}
				}
			}
		}
		#endregion

		#region 電子帳簿の変更時の制約
		/// <summary>
		/// 電子帳簿の変更時の制約
		/// </summary>
		internal sealed class ExceptionConstraintEBookSaveMode : IBusinessConstraint
		{
			/// <summary>
			/// 仕訳データが存在するときに「保存しない」→「保存する」への変更をエラーとする制約。
			/// </summary>
			/// <param name="methodContext"></param>
			public void Check(BCMethodContext methodContext)
			{
				var bcm = methodContext as BCCompMethodContext;
				if (bcm == null)
				{
					return;
				}

				if (bcm.Source == null && !bcm.Retrieve(1, false))
				{
					return;
				}

				BEComp target = methodContext.Target as BEComp;
				BEComp source = methodContext.Source as BEComp;
				if (target == null || source == null)
				{
					return;
				}

				// Only the change from false to true is checked. Switching from true to false
				// passes without a journal lookup.
				if (!source.EBookSaveMode && target.EBookSaveMode)
				{
					if (!bcm.RetrieveLastJournalDate())
					{
						return;
					}

					// 仕訳データがある
					if (bcm.LastJournalDate != IntDate.Empty)
					{
						throw new TormetoBCException("仕訳データが登録されているため、[電子帳簿保存しない] から [電子帳簿保存する] に変更できません。", System.Diagnostics.EventLogEntryType.Warning);
					}
				}
			}
		}
		#endregion

		#region IBCCompInternal メンバ

		#region 存在しない場合エラーとする制約
		/// <summary>
		/// 存在しない場合エラーとする制約
		/// </summary>
		private sealed class ExceptionConstraintExistComp : IBusinessConstraint
		{
			#region IBusinessConstraint メンバ

			public void Check(BCMethodContext methodContext)
			{
				// This constraint always reloads id 1, even when Source is already set, and it
				// does not test the context for null. The other constraints rely on this load to
				// find Source filled. ReplaceCompanyText is applied to the message before it is
				// thrown.
				if (!methodContext.Retrieve(1, false))
				{
					throw new TormetoBCException(Organization.ReplaceCompanyText("会社基本情報が存在しません。"), System.Diagnostics.EventLogEntryType.Warning);
				}
			}

			#endregion
		}
		#endregion
		#endregion

		#region ユーザー定義

		#region 新規作成

		/// <summary>
		/// 会社基本情報 引数付き新規作成メソッド
		/// </summary>
		/// <param name="beComp">会社基本情報の業務パラメータ</param>
		/// <returns>作成された会社基本情報の業務パラメータのインスタンスを含む</returns>
		[MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessEntityResult<BEComp> IBCCompInternal.Create_Internal(BEComp beComp)
		{
			var result = new BusinessEntityResult<BEComp>();
			var methodContext = new BCCompMethodContext(result);
			methodContext.Target = beComp;
			methodContext.MethodCode = BCComp.MethodCode_Create;

			// Creation runs only the null and spec checks, with no existence check. Id is forced
			// to 1 only after they pass.
			methodContext.Constraints.Add(new ExceptionConstraintNotNull());
			methodContext.Constraints.Add(new ExceptionConstraintSpec());

			result = (BusinessEntityResult<BEComp>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			beComp.Id = 1;

			result.Target = DAFactory.Instance.CreateDAComp().Insert(beComp);

			// 伝票番号の作成
			BEJournalNumber journalNumber = new BEJournalNumber();
			// The journal number is created with BuId 0 right after the company insert, within the
			// same call.
			journalNumber.BuId = 0;

			var innerResult = BCFactory.Instance.CreateBCJournalNumberInternal().Create_Internal(journalNumber);
			if (innerResult.Status == BusinessStatus.Error)
			{
				// On failure, Target is cleared so callers do not see a company record that the
				// Required transaction will not keep.
				result.Target = null;
				methodContext.SetConstraintError(innerResult.ErrorCode.Substring(8, 3), innerResult.ErrorMessage);
				result.InnerResult = innerResult;

				return result;
			}

			return result;
		}
		#endregion

		#region 外貨項目の修正

		/// <summary>
		/// 会社基本情報の外貨項目修正
		/// </summary>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		[OperationLogEntry(OperationLogType.Modify, "会社基本情報(海外会計データ受入オプション)[@Name]を修正")]
		public BusinessEntityResult<BEComp> Modify_ForeignData(BEComp beComp)
		{
			var result = new BusinessEntityResult<BEComp>();
			var methodContext = new BCCompMethodContext(result)
			{
				Target = beComp,
				MethodCode = BCComp.MethodCode_Modify
			};

			methodContext.Constraints.Add(new ExceptionConstraintNotNull());
			methodContext.Constraints.Add(new ExceptionConstraintSpec());
			// ●存在制約
			methodContext.Constraints.Add(new ExceptionConstraintExistComp());
			// ●排他制約
			methodContext.Constraints.Add(new ConstraintBeginLock());
			// ●更新制約
			methodContext.Constraints.Add(new ConstraintUpdate());

			// 外貨コードの桁数変更制約
			methodContext.Constraints.Add(new ExceptionConstraintCanNotChangeForeignCurrencyCodeLength());

			// 為替レートコードの桁数変更制約
			methodContext.Constraints.Add(new ExceptionConstraintCanNotChangeExchangeRateCodeLength());

			result = (BusinessEntityResult<BEComp>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			var source = methodContext.Source as BEComp;

			// The direction is the reverse of Modify_Internal: three fields are copied from the
			// caller onto the stored record, and the stored record is written. Every other field
			// the caller sends is ignored.
			source.ForeignCurrencyCodeLength = beComp.ForeignCurrencyCodeLength;    // 外貨コード桁数
			source.ExchangeRateCodeLength = beComp.ExchangeRateCodeLength;          // 為替レートコード桁数
			source.ExchangeRoundMode = beComp.ExchangeRoundMode;                    // 外貨円換算方法

			int rowCount = 0;
			result.Target = DAFactory.Instance.CreateDAComp().Update(source, out rowCount);

			// ●排他解除処理
			methodContext.Unlock();

			// 操作ログ摘要データ追加
			var bpContext = CallContextAccessor.GetBPContext();
			// This fills the "@Name" placeholder in the OperationLogEntry text with the stored
			// company name. It runs only after a successful update.
			bpContext.SetOpLogSummary("@Name", source.Name);

			return result;
		}

		#endregion

		#region 外貨管理フラグ返送

		/// <summary>
		/// 外貨管理の状態を取得
		/// </summary>
		/// <returns>BusinessBoolResult</returns>
		[MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_GetFCManageState + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		[MethodSession(SessionMode.Required)]
		public BusinessBoolResult GetFCManageState()
		{
			var result = new BusinessBoolResult();

			// The value is fixed at false without reading the company record or running any
			// constraint.
			result.BusinessValue = false;

			return result;
		}
		#endregion
		#endregion
	}
	#endregion
}
