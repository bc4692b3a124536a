/*
 * Registers, modifies, erases, searches and reads the records that link accounts to sub-accounts
 * for foreign-currency management, and builds the rows added by the year-update process. Each
 * operation stores its target, condition and method code in a method context, runs that context's
 * constraint check for the operation, and returns the result unchanged when its status is Error.
 * Only after that does it call the data-access object from DAFactory. Create and Modify take the
 * shared "FCManageKmkHojo" lock before checking. Modify, Erase_Internal and ClearHsID_Internal
 * call Unlock on the context once the data work has finished. UpdateAnnual_Internal chains Find
 * and BatchCreate_Internal and stops at the first error result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 外貨管理科目・補助
	/// 外貨管理科目と補助科目の関連付けを行い、
	/// 外貨の金額情報を管理するための科目とその補助科目を登録します。
	/// </summary>
	/// <remarks>
	/// 取引先の区分に所属する科目（売掛金科目、買掛金科目）を登録することはできません。
	/// 外貨管理方法が借方方式または貸方方式の場合、消費税の課税方式が支払1方式または支払2方式且つ仕入時の消費税の計上方法が割戻し計算であるとき、マイナスの外貨を発生させる取引はできないため、
	/// 外貨の金額だけがマイナスになるような電子伝票や入金伝票・出金伝票・振替伝票・入出金伝票も登録できません。
	/// </remarks>
	[ExceptionContext("外貨管理科目・補助", "BCFKH", ServerLayerType.BusinessComponent)]
	[LoggingContext]
	[SessionContext(SessionMode.Required)]
	[OperationLogContext]
	public class BCFCManageKmkHojo : ContextBoundObject, IBCFCManageKmkHojoInternal, IBCFCManageKmkHojo
	{
		#region インナークラス

		/// <summary>
		/// Database constraint names. The catch blocks compare them with
		/// ReferenceConstraintException.Constraint to tell which referenced master is missing.
		/// </summary>
		internal static class DbConstraints
		{
			// UK
			public const string UK_FCManageKmkHojo_KmkId_HojoId = "UK_FCManageKmkHojo_KmkId_HojoId";
			
			// 外部キー
			public const string FK_FCManageKmkHojo_KmkId = "FK_FCManageKmkHojo_KmkId";
			/// <summary>
			/// The sub-account foreign key maps to a "not found in referenced master" message that
			/// names the sub-account master.
			/// </summary>
			public const string FK_FCManageKmkHojo_HojoId = "FK_FCManageKmkHojo_HojoId";
			/// <summary>
			/// The head/branch office key maps to the same message shape, naming the head/branch
			/// office information master.
			/// </summary>
			public const string FK_FCManageKmkHojo_HsId = "FK_FCManageKmkHojo_HsId";
			
		}

		#endregion

		#region 定数
		
		/// <summary>
		/// Entity name used as the subject of the constraint error messages built in the catch
		/// blocks.
		/// </summary>
		internal const string Info = "外貨管理科目・補助";
		/// <summary>
		/// Component error code, matching the ExceptionContext attribute on the class.
		/// </summary>
		internal const string ErrCode = "BCFKH";
		/// <summary>
		/// Suffix appended to each method code to form the MethodException error code. For example,
		/// MethodCode_Create + ExpErrCode gives "BCFKH010900".
		/// </summary>
		internal const string ExpErrCode = "900";
		
		#region メソッドコード

		/// <summary>
		/// Each method code is eight characters long. The error-forwarding steps in
		/// UpdateAnnual_Internal depend on that length when they cut codes with Substring(8).
		/// </summary>
		private const string MethodCode_Create = "BCFKH010";
		private const string MethodCode_Modify = "BCFKH020";
		private const string MethodCode_Erase = "BCFKH030";
		/// <summary>
		/// Find's code. Find is also called from UpdateAnnual_Internal, so its errors can surface
		/// there.
		/// </summary>
		private const string MethodCode_Find = "BCFKH050";
		private const string MethodCode_Get = "BCFKH060";
		private const string MethodCode_SyncCache = "BCFKH120";
		/// <summary>
		/// BatchCreate_Internal's code. Its results are passed on by UpdateAnnual_Internal.
		/// </summary>
		private const string MethodCode_BatchCreate = "BCFKH601";
		/// <summary>
		/// Code for ClearHsID_Internal.
		/// </summary>
		private const string MethodCode_ClearHsID = "BCFKH922";
		/// <summary>
		/// Code for UpdateAnnual_Internal, the method that combines Find and BatchCreate_Internal.
		/// </summary>
		private const string MethodCode_UpdateAnnual = "BCFKH951";
		#endregion

		#endregion

		#region パブリックメソッド

		/// <summary>
		/// 外貨管理科目・補助を登録する
		/// </summary>
		/// <param name="beFCManageKmkHojo">登録対象の外貨管理科目・補助</param>
		/// <returns>登録された外貨管理科目・補助の業務結果を返します</returns>
		/// <exception cref="BimpException">入力値エラー</exception>
		/// <exception cref="BimpException">勘定科目が空</exception>
		/// <exception cref="BimpException">勘定科目が税の科目</exception>
		/// <exception cref="BimpException">勘定科目が親科目</exception>
		/// <exception cref="BimpException">取引先の区分に所属する科目は仕訳入力で使用しません</exception>
		/// <exception cref="BimpException">補助科目が空</exception>
		/// <exception cref="BimpException">補助科目が親補助 </exception>
		/// <exception cref="BimpException">取引先の区分に所属する科目は仕訳入力で使用しません</exception>
		/// <exception cref="BimpException">作成者が設定されていません</exception>
		/// <exception cref="BimpException">日付情報が不正です</exception>
		/// <exception cref="BimpException">システム区分が不正です</exception>
		/// <exception cref="BimpException">高度化入力受付区分が不正です</exception>
		/// <exception cref="BimpException">累積項目が不正です</exception>
		/// <exception cref="BimpException">入力形式が不正です</exception>
		/// <exception cref="BimpException">引継区分が不正です</exception>
		/// <exception cref="BimpException">作成者情報が不正です</exception>
		[MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
		[TransactionSupport(TransactionMode.RequiresNew)]
		[OperationLogEntry(OperationLogType.Create, "外貨管理科目・補助を修正")]
		public BusinessEntityResult<BEFCManageKmkHojo> Create(BEFCManageKmkHojo beFCManageKmkHojo)
		{
			// 作成結果用Entity
			var result = new BusinessEntityResult<BEFCManageKmkHojo>();
			
			// メソッドコンテキストを生成
			var methodContext = new BCFCManageKmkHojoMethodContext(result)
			{
				Target = beFCManageKmkHojo,
				MethodCode = MethodCode_Create,
			};
			
			// ロック
			BCCommonFactory.Instance.CreateBCSyncProcess().Lock("FCManageKmkHojo");
			
			// 制約チェック
			result = methodContext.CheckConstraintsForCreate();
			// A failed constraint check returns before any insert, so the database is untouched.
			if (result.Status == BusinessStatus.Error) return result;
			
			// DA処理
			try
			{
				// Target is replaced by the entity that Insert returns, not the one passed in.
				result.Target = DAFactory.Instance.CreateDAFCManageKmkHojo().Insert(beFCManageKmkHojo);
			}
			catch (ReferenceConstraintException expCon)
			{
				// Stays null only until a known case sets it. Unknown constraint names leave
				// through the default branch instead.
				ConstraintReferenceTo constraintReferenceTo = null;
				// The constraint name from the database decides which referenced master is
				// reported as missing.
				switch (expCon.Constraint)
				{
					// The row points to an account that does not exist.
					case DbConstraints.FK_FCManageKmkHojo_KmkId:
						// "007" is the error sub-code shared by all three foreign-key cases in
						// this class.
						constraintReferenceTo = new ConstraintReferenceTo("007",
							string.Format(ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目")));
						break;
					// The row points to a sub-account that does not exist.
					case DbConstraints.FK_FCManageKmkHojo_HojoId:
						constraintReferenceTo = new ConstraintReferenceTo("007",
							string.Format(ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "補助科目")));
						break;
					// The row points to a head/branch office record that does not exist.
					case DbConstraints.FK_FCManageKmkHojo_HsId:
						constraintReferenceTo = new ConstraintReferenceTo("007",
							string.Format(ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "本社支社情報")));
						break;
					default:
						// A bare throw rethrows the original exception with its stack trace. Any
						// other constraint reaches the MethodException handling unchanged.
						throw;
				}
				
				// The mapped constraint error is turned into the returned result. The exception
				// itself is not propagated.
				return methodContext.SetConstraintError(constraintReferenceTo);
			}
			
			return result;
		}

		/// <summary>
		/// 外貨管理科目・補助を修正する
		/// </summary>
		/// <param name="beFCManageKmkHojoCollection">修正対象の外貨管理科目・補助のリスト</param>
		/// <returns>修正された外貨管理科目・補助の業務結果を返します</returns>
		/// <exception cref="BimpException">入力値エラー</exception>
		/// <exception cref="BimpException">勘定科目が空</exception>
		/// <exception cref="BimpException">勘定科目が親科目</exception>
		/// <exception cref="BimpException">取引先の区分に所属する科目は仕訳入力で使用しません</exception>
		/// <exception cref="BimpException">取引先の区分に所属する科目は仕訳入力で使用しません</exception>
		/// <exception cref="BimpException">補助科目が親補助 </exception>
		/// <exception cref="BimpException">更新者が設定されていません</exception>
		/// <exception cref="BimpException">日付情報が不正です</exception>
		/// <exception cref="BimpException">使用可能区分が不正です</exception>
		/// <exception cref="BimpException">外部システムコードが不正です</exception>
		/// <exception cref="BimpException">高度化入力受付区分が不正です</exception>
		/// <exception cref="BimpException">累積項目が不正です</exception>
		/// <exception cref="BimpException">入力形式が不正です</exception>
		/// <exception cref="BimpException">引継区分が不正です</exception>
		/// <exception cref="BimpException">更新者情報が不正です</exception>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
		[TransactionSupport(TransactionMode.RequiresNew)]
		[OperationLogEntry(OperationLogType.Modify, "外貨管理科目・補助を修正")]
		public BusinessEntityResult<List<BEFCManageKmkHojoEx>> Modify(IEnumerable<BEFCManageKmkHojo> beFCManageKmkHojoCollection)
		{
			// 修正結果用Entity
			var result = new BusinessEntityResult<List<BEFCManageKmkHojoEx>>();
			
			// A null collection stays null so the constraint check can reject it. ToList
			// enumerates the input once, so the check and UpdateAll see the same items.
			var targets = beFCManageKmkHojoCollection == null ? null : beFCManageKmkHojoCollection.ToList();
			
			// メソッドコンテキストを生成
			var methodContext = new BCFCManageKmkHojoCollectionMethodContext(result)
			{
				Targets = targets,
				MethodCode = MethodCode_Modify,
			};

			// ロック
			BCCommonFactory.Instance.CreateBCSyncProcess().Lock("FCManageKmkHojo");
			
			// 制約チェック
			result = methodContext.CheckConstraintsForModify();
			// Stops before the tax-account adjustment and before any update when the check fails.
			if (result.Status == BusinessStatus.Error) return result;
			
			// 勘定科目が税の科目でないこと
			if (!methodContext.AdjustTaxKmk()) return result;
			
			// UPDATE前処理（コレクションのDBとの日付不一致のExceptionもここで投げられる）
			List<BEFCManageKmkHojo> resultTargets;
			// Only reference-constraint errors are caught here. Other exceptions from UpdateAll
			// propagate.
			try
			{
				// Passed by ref to UpdateAll, which may set it to the number of rows affected.
				int effectedCount = 0;
				// UpdateAll returns the stored rows. These, not the caller's inputs, become the
				// result.
				resultTargets = DAFactory.Instance.CreateDAFCManageKmkHojo().UpdateAll(targets, ref effectedCount);
			}
			catch (ReferenceConstraintException expCon)
			{
				// Same mapping as in Create: a known foreign-key name selects the message and
				// anything else is rethrown.
				ConstraintReferenceTo constraintReferenceTo = null;
				switch (expCon.Constraint)
				{
					// Missing account for one of the updated rows.
					case DbConstraints.FK_FCManageKmkHojo_KmkId:
						constraintReferenceTo = new ConstraintReferenceTo("007",
							string.Format(ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目")));
						break;
					// Missing sub-account for one of the updated rows.
					case DbConstraints.FK_FCManageKmkHojo_HojoId:
						constraintReferenceTo = new ConstraintReferenceTo("007",
							string.Format(ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "補助科目")));
						break;
					// Missing head/branch office record for one of the updated rows.
					case DbConstraints.FK_FCManageKmkHojo_HsId:
						constraintReferenceTo = new ConstraintReferenceTo("007",
							string.Format(ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "本社支社情報")));
						break;
					default:
						// Unrecognised constraint names are rethrown as they are.
						throw;
				}
				
				// Returns the error result built by the context. The lines below, including
				// Unlock, do not run on this path.
				return methodContext.SetConstraintError(constraintReferenceTo);
			}
			
			// The stored rows are wrapped as Ex entities and passed through SetExcludableValue
			// before being set as Target.
			result.Target = methodContext.SetExcludableValue(ConvertToBEFCManageKmkHojoExList(resultTargets));
			// Unlock runs only after a successful update.
			methodContext.Unlock();
			
			return result;
		}
		
		#region BEFCManageKmkHojo → BEFCManageKmkHojoEx への変換処理
		
		/// <summary>
		/// ConvertAll returns a new list of the same length and order, with each element wrapped by
		/// the BEFCManageKmkHojoEx constructor. A null list throws NullReferenceException.
		/// </summary>
		private List<BEFCManageKmkHojoEx> ConvertToBEFCManageKmkHojoExList(List<BEFCManageKmkHojo> beFCManageKmkHojoList)
		{
			return beFCManageKmkHojoList.ConvertAll<BEFCManageKmkHojoEx>(
				delegate(BEFCManageKmkHojo target) { return new BEFCManageKmkHojoEx(target); });
		}
			
		#endregion
		
		/// <summary>
		/// 外貨管理科目・補助を削除する
		/// </summary>
		/// <param name="type">削除対象の外貨管理科目・補助を描く置く場所の種類</param>
		/// <param name="idList">削除対象の外貨管理科目・補助IDリスト</param>
		/// <returns>削除された外貨管理科目・補助の業務結果を返します</returns>
		/// <exception cref="BimpException">使用されている外貨管理科目・補助が存在します</exception>
		[MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
		[TransactionSupport(TransactionMode.RequiresNew)]
		AccBusinessResult IBCFCManageKmkHojoInternal.Erase_Internal(EntryItemType type, List<int> idList)
		{
			// 削除結果用Entity
			var result = new AccBusinessResult();
			
			// メソッドコンテキストを生成
			var methodContext = new BCFCManageKmkHojoMethodContext(result)
			{
				MethodCode = MethodCode_Erase,
			};

			// 制約チェック
			result = methodContext.CheckConstraintsForErase();
			// When the erase check fails, the user recorded on the context is copied to
			// ExclusiveLockUser so the caller can see who is blocking the deletion.
			if (result.Status == BusinessStatus.Error)
			{
				// 削除失敗した場合は削除NGユーザを返却
				result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
				return result;
			}
			
			// Kmk deletes rows by account ID and Hojo by sub-account ID; any other entry type
			// is rejected as an invalid argument before anything is removed.
			switch (type)
			{
				case EntryItemType.Kmk:
					DAFactory.Instance.CreateDAFCManageKmkHojo().DeleteRefKmkFCManageKmk(idList);
					break;
				case EntryItemType.Hojo:
					DAFactory.Instance.CreateDAFCManageKmkHojo().DeleteRefHojoFCManageHojo(idList);
					break;
				default:
					// This is reached only after the constraint check has passed, so an invalid
					// type still causes an exception instead of an error result.
					throw AccExceptionFactory.CreateArgumentException("type");
			}
			// Unlock runs only after one of the two delete branches completes.
			methodContext.Unlock();
			
			return result;
		}

		/// <summary>
		/// 外貨管理科目・補助を検索する
		/// </summary>
		/// <param name="beCondition">検索条件のエンティティ</param>
		/// <returns>検索された外貨管理科目・補助の業務結果を返します</returns>
		/// <exception cref="BimpException">科目指定が不正です</exception>
		/// <exception cref="BimpException">補助科目区分（科目指定）が不正です</exception>
		/// <exception cref="BimpException">補助科目区分が不正です</exception>
		/// <exception cref="BimpException">補助科目区分の指定が不正です</exception>
		/// <exception cref="BimpException">補助科目登録年度指定が不正です</exception>
		/// <exception cref="BimpException">補助科目登録年度下限条件が不正です</exception>
		/// <exception cref="BimpException">補助科目登録年度上限条件が不正です</exception>
		/// <exception cref="BimpException">補助科目登録年度下限条件が上限を超えています</exception>
		/// <exception cref="BimpException">外部システムコードが不正です</exception>
		[MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
		[TransactionSupport(TransactionMode.Supported)]
		public BusinessEntityResult<List<BEFCManageKmkHojo>> Find(BEFCManageKmkHojoCondition beCondition)
		{
			// 検索結果用Entityリスト
			var result = new BusinessEntityResult<List<BEFCManageKmkHojo>>();
			
			// メソッドコンテキストを生成
			var methodContext = new BCFCManageKmkHojoMethodContext(result)
			{
				Condition = beCondition,
				MethodCode = MethodCode_Find,
			};
			
			// 制約チェック
			result = methodContext.CheckConstraintsForFind();
			if (result.Status == BusinessStatus.Error) return result;
			
			// 処理機能情報取得
			if (!methodContext.RetrieveComp()) return result;
			
			// DA処理
			if (methodContext.Comp.DataAreaDescription == DataAreaDescription.CanCreateEntryFD)
			{
				// FD登録領域用の専用抽出
				result.Target = methodContext.CreateFCManageKmkHojoListForFDRegArea();
			}
			else
			{
				// 通常抽出
				result.Target = DAFactory.Instance.CreateDAFCManageKmkHojo().Select(beCondition);
			}
			
			// Target holds either the FD registration-area list or the plain Select result,
			// depending on the data area description.
			return result;
		}

		/// <summary>
		/// 外貨管理科目・補助を取得する
		/// </summary>
		/// <param name="forUpdate">排他する場合はtrue、しない場合はfalse</param>
		/// <returns>外貨管理科目・補助の業務結果を返します</returns>
		/// <exception cref="BimpException">存在しない外貨管理科目・補助を指定されました</exception>
		/// <exception cref="TimeStampException">他のユーザが排他中です。</exception>
		[MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode)]
		[TransactionSupport(TransactionMode.RequiresNew)]
		public BusinessEntityWithLockResult<List<BEFCManageKmkHojoEx>> Get(bool forUpdate)
		{
			// 取得結果用Entity
			var result = new BusinessEntityWithLockResult<List<BEFCManageKmkHojoEx>>();

			// メソッドコンテキストを生成
			var methodContext = new BCFCManageKmkHojoMethodContext(result)
			{
				MethodCode = MethodCode_Get,
			};

			// 制約チェック
			result = methodContext.CheckConstraintsForGet(forUpdate);
			// With forUpdate true, the constraint check is where the exclusive state read below is
			// established.
			if (result.Status == BusinessStatus.Error) return result;

			// DA処理
			result.Target = DAFactory.Instance.CreateDAFCManageKmkHojo().SelectWithExcludable(forUpdate);
			// ExclusiveRecord and IsRepeatedLock are copied from the context, which sets them
			// during CheckConstraintsForGet.
			result.ExclusiveRecord = methodContext.ExclusiveRecord;
			// Reports whether the lock for this caller was already held.
			result.IsRepeatedLock = methodContext.IsRepeatedLock;

			return result;
		}
		
		/// <summary>
		/// 緊急キャッシュ作成
		/// </summary>
		/// <returns>BusinessIntResult</returns>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_SyncCache + ExpErrCode)]
		[TransactionSupport(TransactionMode.NotSupported)]
		public BusinessIntResult SyncCache()
		{
			// 更新件数格納用Entity
			var result = new BusinessIntResult();

			// DA処理
			result.BusinessValue = DAFactory.Instance.CreateDAFCManageKmkHojo().SyncCache();

			// Runs with TransactionMode.NotSupported. BusinessValue holds the count returned by
			// the data-access SyncCache.
			return result;
		}
		#endregion

		#region 内部メソッド

		/// <summary>
		/// 外貨管理科目・補助を登録バッチ処理（年更新ファンクション用）する
		/// </summary>
		/// <param name="beFCManageKmkHojoList">登録対象の外貨管理科目・補助のリスト</param>
		/// <returns>登録された外貨管理科目・補助の業務結果を返します</returns>
		/// <exception cref="ReferenceConstraintException">参照重複例外</exception>
		/// <exception cref="ExclusiveConflictException">排他例外</exception>
		/// <exception cref="DuplicationConstraintException">一意性制約例外</exception>
		[MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
		[TransactionSupport(TransactionMode.RequiresNew)]
		BusinessEntityResult<List<BEFCManageKmkHojo>> IBCFCManageKmkHojoInternal.BatchCreate_Internal(List<BEFCManageKmkHojo> beFCManageKmkHojoList)
		{
			// 作成結果用Entity
			var result = new BusinessEntityResult<List<BEFCManageKmkHojo>>();

			// メソッドコンテキストを生成
			var methodContext = new BCFCManageKmkHojoCollectionMethodContext(result)
			{
				Targets = beFCManageKmkHojoList,
				MethodCode = MethodCode_BatchCreate,
			};

			// 制約チェック
			result = methodContext.CheckConstraintsForBatchCreate();
			// Returns before BatchInsert when the batch check fails, so no rows from the list are
			// inserted.
			if (result.Status == BusinessStatus.Error) return result;

			// DA処理
			int effectedCount;
			
			// BatchInsert may raise ReferenceConstraintException. Only the three known foreign-key
			// names are turned into error results.
			try
			{
				// effectedCount is an out parameter, so BatchInsert must assign it. Target
				// receives the list that BatchInsert returns.
				result.Target = DAFactory.Instance.CreateDAFCManageKmkHojo().BatchInsert(beFCManageKmkHojoList, out effectedCount);
			}
			catch (ReferenceConstraintException expCon)
			{
				// Same mapping as in Create and Modify.
				ConstraintReferenceTo constraintReferenceTo = null;
				switch (expCon.Constraint)
				{
					// Missing account for one of the batch rows.
					case DbConstraints.FK_FCManageKmkHojo_KmkId:
						constraintReferenceTo = new ConstraintReferenceTo("007",
							string.Format(ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目")));
						break;
					// Missing sub-account for one of the batch rows.
					case DbConstraints.FK_FCManageKmkHojo_HojoId:
						constraintReferenceTo = new ConstraintReferenceTo("007",
							string.Format(ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "補助科目")));
						break;
					// Missing head/branch office record for one of the batch rows.
					case DbConstraints.FK_FCManageKmkHojo_HsId:
						constraintReferenceTo = new ConstraintReferenceTo("007",
							string.Format(ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "本社支社情報")));
						break;
					default:
						// Other constraint names are rethrown.
						throw;
				}
				
				// Returns the constraint error result. UpdateAnnual_Internal checks this result's
				// status.
				return methodContext.SetConstraintError(constraintReferenceTo);
			}

			// On success, Target holds the inserted rows returned by BatchInsert.
			return result;
		}
		
		/// <summary>
		/// 指定した本社支社IDの外貨管理科目・補助レコードの本社支社IDを全て0に更新する（支社再編ファンクション用）
		/// </summary>
		/// <param name="hsId">指定する本社支社ID</param>
		/// <returns>処理結果を返します</returns>
		/// <exception cref="ReferenceConstraintException">参照重複例外</exception>
		/// <exception cref="ExclusiveConflictException">排他例外</exception>
		/// <exception cref="DuplicationConstraintException">一意性制約例外</exception>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ClearHsID + ExpErrCode)]
		[TransactionSupport(TransactionMode.RequiresNew)]
		AccBusinessResult IBCFCManageKmkHojoInternal.ClearHsID_Internal(int hsId)
		{
			// 更新結果用Entity
			var result = new AccBusinessResult();

			// メソッドコンテキストを生成
			var methodContext = new BCFCManageKmkHojoMethodContext(result)
			{
				MethodCode = MethodCode_ClearHsID,
			};

			// 制約チェック
			result = methodContext.CheckConstraintsForClearHsID();
			// The comment below says "delete", but this path follows a failed office-ID clear
			// check. The blocking user is returned the same way as in Erase_Internal.
			if (result.Status == BusinessStatus.Error)
			{
				// 削除失敗した場合は削除NGユーザを返却
				result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
				return result;
			}

			// DA処理
			DAFactory.Instance.CreateDAFCManageKmkHojo().BatchClearHsID(hsId);
			// Unlock runs only after BatchClearHsID has finished.
			methodContext.Unlock();
			
			// A successful result carries no target. Only its status matters to the caller.
			return result;
		}
		
		/// <summary>
		/// 外貨管理科目・補助年更新ファンクション用差分登録
		/// </summary>
		/// <param name="beFCManageKmkHojoList">作成された作成対象の外貨管理科目・補助のリスト</param>
		/// <param name="reUpdate">再年更新時の差分作成のときはtrue、年更新時の差分作成のときはfalse</param>
		/// <param name="beKmkList">登録対象の外貨管理科目のリスト</param>
		/// <param name="beHojoList">登録対象の外貨補助科目のリスト</param>
		/// <param name="beHsList">登録対象の外貨本支社のリスト</param>
		/// <returns>登録された外貨管理科目・補助の業務結果を返します</returns>
		/// <exception cref="ReferenceConstraintException">参照重複例外</exception>
		/// <exception cref="ExclusiveConflictException">排他例外</exception>
		/// <exception cref="DuplicationConstraintException">一意性制約例外</exception>
		// reUpdate : true 再年更新
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateAnnual + ExpErrCode)]
		[TransactionSupport(TransactionMode.RequiresNew)] // ロックは親関数にて。Waitはしない。
		BusinessEntityResult<List<BEFCManageKmkHojo>> IBCFCManageKmkHojoInternal.UpdateAnnual_Internal(List<BEFCManageKmkHojo> beFCManageKmkHojoList, bool reUpdate, List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEHs> beHsList)
		{
			// 戻り値
			var result = new BusinessEntityResult<List<BEFCManageKmkHojo>>();

			// メソッドコンテキストを生成
			var methodContext = new BCFCManageKmkHojoCollectionMethodContext(result)
			{
				Targets = beFCManageKmkHojoList,
				MethodCode = MethodCode_UpdateAnnual,
			};

			// 制約チェック
			result = methodContext.CheckConstraintsForUpdateAnnual();
			// Returns before Find or BatchCreate_Internal run when the year-update check fails.
			if (result.Status == BusinessStatus.Error) return result;

			// 一括作成用の作成対象
			var createdTargetList = new List<BEFCManageKmkHojo>();

			// 一括削除用の削除対象
			var deletedTargetList = new List<BEFCManageKmkHojo>();

			// reUpdate true rebuilds the records from the rows already stored. False builds new
			// rows from the account list alone.
			if (reUpdate)
			// 再更新年更新処理
			{
				// 当月のレコードを再作成する場合をチェックする今現在ある更新済みレコードを取得する。
				var resultFind = Find(null);

				// Find is called with a null condition. Its own constraint check can therefore end
				// this branch with an error.
				if (resultFind.Status == BusinessStatus.Error)
				{
					// 外貨管理科目・補助検索処理でエラーが返ってきた場合、その結果を戻しエラー終了。
					methodContext.SetConstraintError(resultFind.ErrorCode.Substring(8), resultFind.ErrorMessage);
					// The full result from Find is kept as InnerResult, so the original error code
					// is still available.
					result.InnerResult = resultFind;
					// Nothing has been created at this point, so the return leaves no partial
					// batch.
					return result;
				}

				// 更新前レコードを削除対象とする。
				deletedTargetList.AddRange(resultFind.Target);

				// 生成したレコードほかの差分を追加。
				createdTargetList.AddRange(methodContext.CreateReUpdateAnnualTargetList(resultFind.Target, beKmkList, beHojoList, beHsList));
			}
			else
			{
				// 通常の年更新
				createdTargetList.AddRange(methodContext.CreateUpdateAnnualTargetList(beKmkList));
			}

			// 一括登録
			var resultBatchCreate = BCFactory.Instance.CreateBCFCManageKmkHojoInternal().BatchCreate_Internal(createdTargetList);
			// A batch error is forwarded the same way as a Find error: the code is cut after eight
			// characters and the inner result is kept.
			if (resultBatchCreate.Status == BusinessStatus.Error)
			{
				// 外貨管理科目・補助一括登録処理でエラーが返ってきた場合、その結果を戻しエラー終了。
				methodContext.SetConstraintError(resultBatchCreate.ErrorCode.Substring(8), resultBatchCreate.ErrorMessage);
				// InnerResult keeps BatchCreate_Internal's full result, including a
				// reference-constraint error that it converted.
				result.InnerResult = resultBatchCreate;
				// Returns without a Target, so the caller gets neither the old nor the new rows.
				return result;
			}

			// 削除対象登録
			deletedTargetList.AddRange(resultBatchCreate.Target);

			// 戻り値へ結果をセットして終了
			result.Target = deletedTargetList;
			// Returned with the status left as set by the constraint check, since both error paths
			// have already returned.
			return result;
		}
		#endregion
	}
}
