/*
 * Implements the business operations on daily balance rows (BEDateZan): batch insert, single
 * update, conditional delete, query and count, fetch by id, rebuilding a date range from journal
 * data through a temporary indexed view, computing brought-forward balances, annual carry-over
 * insertion, and clearing the head-office/branch id. Each operation builds a
 * BCDateZanMethodContext around its own result object, registers constraints, runs
 * CheckConstraints and returns early on error, then calls the data-access object from DAFactory.
 * Database reference-constraint failures are turned into constraint errors by matching the
 * constraint name against DbConstraints; unmatched names are rethrown. UpdateAnnual_Internal sends
 * its rows back through Create_Internal via BCFactory, so annual inserts get the same checks and
 * error mapping.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// The class-level attributes supply the subject text and error-code prefix for exceptions,
	/// plus logging, a required session and operation logging, around every call made through this
	/// context-bound object.
	/// </summary>
	[
	ExceptionContext(Info, ErrCode, ServerLayerType.BusinessComponent),
	LoggingContext,
	SessionContext(SessionMode.Required),
	OperationLogContext
	]
	public class BCDateZan : ContextBoundObject, IBCDateZanInternal, IBCDateZan
	{
		#region 定数

		/// <summary>
		/// Subject text passed to the exception context and used as the first argument of every
		/// not-found and missing-reference message built below.
		/// </summary>
		internal const string Info = "日次発生データ";
		internal const string ErrCode = "BCDZA";
		/// <summary>
		/// Suffix joined to each method code in the MethodException attributes, so "BCDZA010" +
		/// "900" gives the code "BCDZA010900" for an unexpected failure in Create_Internal.
		/// </summary>
		internal const string ExpErrCode = "900";

		/// <summary>
		/// Each method code is assigned to the context's MethodCode before constraints run;
		/// GetBalanceBroughtForward_Internal and UpdateAnnual_Internal also use the code's length
		/// to trim inner error codes.
		/// </summary>
		private const string MethodCode_Create = "BCDZA010";
		private const string MethodCode_Modify = "BCDZA020";
		private const string MethodCode_Erase = "BCDZA701";
		private const string MethodCode_Find = "BCDZA050";
		private const string MethodCode_Get = "BCDZA060";
		private const string MethodCode_GetCount = "BCDZA070";

		private const string MethodCode_CalculateDateZan = "BCDZA650";

		private const string MethodCode_ContainsCRKmk_Internal = "BCDZA915";

		private const string MethodCode_GetBalanceBroughtForward = "BCDZA400";

		private const string MethodCode_UpdateAnnual = "BCDZA951";

		private const string MethodCode_ClearHsID = "BCDZA922";

		/// <summary>
		/// Constraint names compared with ReferenceConstraintException.Constraint in the catch
		/// blocks, so each value must match the database's constraint name exactly or the exception
		/// is rethrown instead of reported.
		/// </summary>
		internal static class DbConstraints
		{
			public const string PK_DateZan = "PK_DateZan";
			public const string FK_DateZan_BuId = "FK_DateZan_BuId";
			public const string FK_DateZan_KmkId = "FK_DateZan_KmkId";
			public const string FK_DateZan_HojoId = "FK_DateZan_HojoId";
			public const string FK_DateZan_TaxClassId = "FK_DateZan_TaxClassId";
			public const string FK_DateZan_HsId = "FK_DateZan_HsId";
		}

		#endregion 定数

		#region create
		/// <summary>
		/// トランザクション付きで登録を行う
		/// </summary>
		[
		TransactionSupport(TransactionMode.Required),
		MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)
		]
		BusinessEntityResult<List<BEDateZan>> IBCDateZanInternal.Create_Internal(List<BEDateZan> beDateZanList)
		{
			BusinessEntityResult<List<BEDateZan>> result = new BusinessEntityResult<List<BEDateZan>>();

			BCDateZanMethodContext buc = new BCDateZanMethodContext(result);
			buc.Targets = beDateZanList;
			buc.MethodCode = MethodCode_Create;

			#region 制約を追加
			//入力必須チェック

			buc.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEDateZan>());
			// Both collection constraints check the incoming list before anything is written.
			buc.Constraints.Add(new ExceptionConstraintCollectionSpec<BEDateZan>());

			#endregion

			// ここまで
			//===================================================================
			result = (BusinessEntityResult<List<BEDateZan>>)buc.CheckConstraints();
			// A failed check returns with no database call, so nothing is written when any
			// constraint fails.
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}
			//ここまでエラーがなければインサート処理
			try
			{
				int registedCount;
				// The rows come back from BatchInsert as the result target; the out count is not
				// read here.
				result.Target = DAFactory.Instance.CreateDADateZan().BatchInsert(beDateZanList, out registedCount);
			}
			catch (DuplicateKeyConstraintException)
			{
				// Duplicate keys propagate unchanged to the method's exception handling instead of
				// becoming a constraint error.
				throw;
			}
			catch (ReferenceConstraintException exc)
			{
				ConstraintReferenceTo referenceTo = null;
				// Each known foreign key maps to error "007" with a message naming the missing
				// master (department, account, sub-account, tax class or head-office/branch); the
				// same mapping appears in Modify_Internal and CalculateDateZan_Internal, so a new
				// foreign key has to be added in all three.
				switch (exc.Constraint)
				{
					case DbConstraints.FK_DateZan_BuId:
						referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "部門"));
						break;
					case DbConstraints.FK_DateZan_KmkId:
						referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目"));
						break;
					case DbConstraints.FK_DateZan_HojoId:
						referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "補助科目"));
						break;
					case DbConstraints.FK_DateZan_TaxClassId:
						referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "税区分"));
						break;
					case DbConstraints.FK_DateZan_HsId:
						referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "本社支社情報"));
						break;
					default:
						// "throw;" rethrows the same exception with its stack intact for any
						// constraint name not listed.
						throw;
                }
                // The constraint error is written through the context and its result is returned
                // in place of the inserted rows.
                return (BusinessEntityResult<List<BEDateZan>>)buc.SetConstraintError(referenceTo);
            }
			return result;
		}
		#endregion create

		#region modify
		/// <summary>
		/// トランザクション付きで更新を行う
		/// </summary>
		[
		TransactionSupport(TransactionMode.Required),
		MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)
		]
		BusinessEntityResult<BEDateZan> IBCDateZanInternal.Modify_Internal(BEDateZan beDateZan)
		{
			AccLog.Lap("BCDateZan", "Modify_Internal", "開始");
			BusinessEntityResult<BEDateZan> result = new BusinessEntityResult<BEDateZan>();

			BCDateZanMethodContext buc = new BCDateZanMethodContext(result);
			buc.Target = beDateZan;
			buc.MethodCode = MethodCode_Modify;

			#region 制約を追加
			//必ず必要な制約
			buc.Constraints.Add(new ExceptionConstraintNotNull());
			buc.Constraints.Add(new ExceptionConstraintSpec());
			// The lock is added before the existence and update constraints, so the row is locked
			// when those two are checked.
			buc.Constraints.Add(new ConstraintBeginLock());
			buc.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));
			buc.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(Info)));
			#endregion

			AccLog.Lap("BCDateZan", "Modify_Internal", "制約チェック開始");
			// ここまで
			//===================================================================
			result = (BusinessEntityResult<BEDateZan>)buc.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}
			//===================================================================
			AccLog.Lap("BCDateZan", "Modify_Internal", "制約チェック終了");
			//ここまでエラーがなければアップデート処理
			try
			{
				int updatedCount = 0;
				// Update only runs after every constraint passes; on a reference error this method
				// returns before reaching Unlock.
				result.Target = DAFactory.Instance.CreateDADateZan().Update(beDateZan, out updatedCount);
			}
			catch (DuplicateKeyConstraintException)
			{
				throw;
			}
			catch (ReferenceConstraintException exc)
			{
				ConstraintReferenceTo referenceTo = null;
				switch (exc.Constraint)
				{
					case DbConstraints.FK_DateZan_BuId:
						referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "部門"));
						break;
					case DbConstraints.FK_DateZan_KmkId:
						referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目"));
						break;
					case DbConstraints.FK_DateZan_HojoId:
						referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "補助科目"));
						break;
					case DbConstraints.FK_DateZan_TaxClassId:
						referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "税区分"));
						break;
					case DbConstraints.FK_DateZan_HsId:
						referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "本社支社情報"));
						break;
					default:
						throw;
                }
                return (BusinessEntityResult<BEDateZan>)buc.SetConstraintError(referenceTo);
            }

			AccLog.Lap("BCDateZan", "Modify_Internal", "Update終了");
			// The lock taken by ConstraintBeginLock is released only after the update has returned
			// normally.
			buc.Unlock();

			AccLog.Lap("BCDateZan", "Modify_Internal", "終了");
			return result;
		}
		#endregion modify

		#region erase
		/// <summary>
		/// トランザクション付きで削除を行う
		/// </summary>
		[
		TransactionSupport(TransactionMode.Required),
		MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)
		]
		BusinessResult IBCDateZanInternal.BatchErase_Internal(BEDateZanCondition beDateZanCondition, bool onlyFor0Yen)
		{
			BusinessResult result = new BusinessResult();

			BCDateZanMethodContext buc = new BCDateZanMethodContext(result);
			buc.Condition = beDateZanCondition;
			buc.MethodCode = MethodCode_Erase;

			#region 制約を追加
			//建値区分が初期値ジャストかも知れないので、BEにはチェックで触らないと言う事で、
			//不正な値チェックは不正な条件チェックに含む事にする

			//入力必須チェック
			buc.Constraints.Add(new ExceptionConstraintConditionNotNull());
			// Only the condition is checked; the delete below uses the same condition object.
			buc.Constraints.Add(new ExceptionConstraintConditionSpec());

			#endregion

			//==================================================
			// ここまでまとめてチェック
			//==================================================
			result = buc.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}
			// ここまでエラーがなければ削除処理
			try
			{
				// onlyFor0Yen is passed straight to the data layer together with the condition;
				// reference-constraint failures propagate unchanged.
				DAFactory.Instance.CreateDADateZan().Delete(beDateZanCondition, onlyFor0Yen);
			}
			catch (ReferenceConstraintException)
			{
				throw;
			}
			// Unlock is reached only after the delete returns without throwing.
			buc.Unlock();
			return result;
		}

		#endregion erase

		#region Find
		/// <summary>
		/// 業務オブジェクトの検索を行う
		/// </summary>
		[
		TransactionSupport(TransactionMode.Required),
		MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)
		]
		public BusinessEntityResult<List<BEDateZan>> Find(BEDateZanCondition beCondition)
		{
			BusinessEntityResult<List<BEDateZan>> result = new BusinessEntityResult<List<BEDateZan>>();

			BCDateZanMethodContext buc = new BCDateZanMethodContext(result);
			buc.Condition = beCondition;
			buc.MethodCode = MethodCode_Find;

			#region 制約を追加
			//建値区分が初期値ジャストかも知れないので、BEにはチェックで触らないと言う事で、
			//不正な値チェックは不正な条件チェックに含む事にする
			buc.Constraints.Add(new ExceptionConstraintConditionSpec());
			#endregion 制約を追加

			result = (BusinessEntityResult<List<BEDateZan>>)buc.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}
			// The same condition that passed ExceptionConstraintConditionSpec is handed to Select,
			// and its rows become the result target.
			result.Target = DAFactory.Instance.CreateDADateZan().Select(beCondition);
			return result;
		}
        #endregion find

        #region get
        /// <summary>
        /// トランザクション付きでIdによるデータの取得を行う
        /// </summary>
        [
		TransactionSupport(TransactionMode.Required),
		MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode)
		]
		BusinessEntityWithLockResult<BEDateZan> IBCDateZanInternal.Get_Internal(int id, bool forUpdate)
		{
			BusinessEntityWithLockResult<BEDateZan> result = new BusinessEntityWithLockResult<BEDateZan>();

			BCDateZanMethodContext buc = new BCDateZanMethodContext(result);
			buc.TargetId = id;
			buc.MethodCode = MethodCode_Get;
			#region 制約を追加
			// With forUpdate the lock constraint runs before the existence check, so the fetched
			// row is the locked one and its lock record is returned in ExclusiveRecord.
			if (forUpdate)
			{
				buc.Constraints.Add(new ConstraintBeginLock());
			}
			buc.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));

			#endregion 制約を追加

			result = (BusinessEntityWithLockResult<BEDateZan>)buc.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}
			// The existence constraint leaves the row it loaded in buc.Source; this method reads
			// no row of its own.
			result.Target = (BEDateZan)buc.Source;
			result.ExclusiveRecord = buc.ExclusiveRecord;
			return result;
		}

		#endregion get

		#region getCount
		/// <summary>
		/// 検索件数を求める
		/// </summary>
		[
		TransactionSupport(TransactionMode.Required),
		MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode)
		]
		public BusinessIntResult GetCount(BEDateZanCondition beCondition)
		{
			BusinessIntResult result = new BusinessIntResult();
			BCDateZanMethodContext buc = new BCDateZanMethodContext(result);
			buc.Condition = beCondition;
			buc.MethodCode = MethodCode_GetCount;

			#region 制約を追加
			//建値区分が初期値ジャストかも知れないので、BEにはチェックで触らないと言う事で、
			//不正な値チェックは不正な条件チェックに含む事にする
			buc.Constraints.Add(new ExceptionConstraintConditionSpec());
			#endregion 制約を追加

			result = (BusinessIntResult)buc.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}
			// The count comes from the data layer with the same condition that Find would use, so
			// both agree for one condition.
			result.BusinessValue = DAFactory.Instance.CreateDADateZan().SelectCount(beCondition);
			return result;
		}
		#endregion

		#region CalculateDateZan
		/// <summary>
		/// 指定した日付間の仕訳データから残高を集計し、日次発生データテーブルを生成する。
		/// </summary>
		/// <param name="fromDate">対象の日付開始日</param>
		/// <param name="toDate">対象の日付終了日</param>
		[
		TransactionSupport(TransactionMode.Required),
		MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_CalculateDateZan + ExpErrCode, Subject = Info)
		]
		AccBusinessResult IBCDateZanInternal.CalculateDateZan_Internal(IntDate fromDate, IntDate toDate)
		{
			AccBusinessResult result = new AccBusinessResult();

			BCDateZanMethodContext buc = new BCDateZanMethodContext(result);

			// The lock name is switched before the constraints are added, so
			// ConstraintBeginAllLocks runs under the "JournalHeader" name instead of this
			// component's default.
			buc.ChangeLockName("JournalHeader");
			buc.MethodCode = MethodCode_CalculateDateZan;

			#region 制約を作成
			buc.Constraints.Add(new ExceptionConstraintFromToDate(fromDate, toDate));
			buc.Constraints.Add(new ConstraintBeginAllLocks());
			#endregion 制約を作成

			// The "Journal" sync-process lock is requested before the constraint check, so it is
			// taken even when the check then fails.
			BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Journal");

            // ここから
            //===================================================================
            if (buc.CheckConstraints().Status == BusinessStatus.Error)
			{
				// On failure the lock holder is copied to the result, letting the caller report
				// who holds the lock.
				result.ExclusiveLockUser = buc.ExclusiveLockUser;
				return result;
			}

			DADateZan baDateZan = DAFactory.Instance.CreateDADateZan();
			// インデックスが設定されたビューを作成してデータに乗せ換え
			baDateZan.DropCalculateDateZanView();
            // Existing rows for fromDate..toDate are erased before the view is built, so the
            // insert replaces that range rather than adding to it.
            baDateZan.EraseDateZan(fromDate, toDate);
			// The view is built over the same date range the erase just cleared.
			baDateZan.CreateCalculateDateZanView(fromDate, toDate);

			try
			{
				// The finally block drops the view whether the insert succeeds, hits a mapped
				// reference error, or throws something else.
				baDateZan.InsertDateZanForCalclateDateZanView();
			}
			catch (ReferenceConstraintException exc)
			{
				ConstraintReferenceTo referenceTo = null;
				switch (exc.Constraint)
				{
					case DbConstraints.FK_DateZan_BuId:
						referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "部門"));
						break;
					case DbConstraints.FK_DateZan_KmkId:
						referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目"));
						break;
					case DbConstraints.FK_DateZan_HojoId:
						referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "補助科目"));
						break;
					case DbConstraints.FK_DateZan_TaxClassId:
						referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "税区分"));
						break;
					case DbConstraints.FK_DateZan_HsId:
						referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "本社支社情報"));
						break;
					default:
						throw;
				}
				// This return happens after the finally block has run, and it skips Unlock.
				return (AccBusinessResult)buc.SetConstraintError(referenceTo);
			}
			finally
			{
				// ビューを削除
				baDateZan.DropCalculateDateZanView();
			}

			// ここまでエラーがなければ
            //===================================================================
            buc.Unlock();
			return result;
		}

		#endregion CalculateDateZan


		/// <summary>
		/// 合併消去時に使用。日付データでエラーとなる場合があるか調べる。
		/// </summary>
		/// <returns></returns>
		[
		TransactionSupport(TransactionMode.Required),
		MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_ContainsCRKmk_Internal + ExpErrCode)
		]
		public BusinessBoolResult ContainsCRKmk_Internal()
		{

			// No constraints and no lock are applied; the result only carries whether the data
			// layer found daily rows for accounts that cannot take credit entries.
			BusinessBoolResult result = new BusinessBoolResult();

			// 貸方記入できない勘定科目に対しての情報があるかチェック
			result.BusinessValue = DAFactory.Instance.CreateDADateZan().ExistsCRKmkDateZan();

			return result;
		}

		#region パブリック処理群

		[
		TransactionSupport(TransactionMode.Required),
		MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_GetBalanceBroughtForward + ExpErrCode)
		]
		BusinessEntityResult<List<BEDateZan>> IBCDateZanInternal.GetBalanceBroughtForward_Internal(BEComp beComp, bool isInTax)
		{
			var result = new BusinessEntityResult<List<BEDateZan>>();

			var buc = new BCDateZanMethodContext(result);

			buc.MethodCode = MethodCode_GetBalanceBroughtForward;

			// With no company passed, the cached company record is loaded; a failure there is
			// reported as this method's error with the inner result attached.
			if (beComp == null)
			{
				var compResult = BCFactory.Instance.CreateBCComp().GetCache();
				if (compResult.Status == BusinessStatus.Error)
				{
					// Substring drops as many leading characters as this method's code has
					// (eight), so an inner code laid out as an eight-character method code plus
					// suffix keeps only its suffix.
					buc.SetConstraintError(compResult.ErrorCode.Substring(MethodCode_GetBalanceBroughtForward.Length), compResult.ErrorMessage);
					result.InnerResult = compResult;
					return result;
				}

				beComp = compResult.Target;
			}

			var kmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition() { Pattern = beComp.DefaultKmkAttributePattern });
			if (kmkResult.Status == BusinessStatus.Error)
			{
				buc.SetConstraintError(kmkResult.ErrorCode.Substring(MethodCode_GetBalanceBroughtForward.Length), kmkResult.ErrorMessage);
				result.InnerResult = kmkResult;
				return result;
			}

			var kmkCollection = kmkResult.Target;

			// Accounts are keyed by Id for the per-row lookup; ToDictionary throws if two accounts
			// share an Id.
			var kmkDic = kmkCollection.ToDictionary(target => target.Id);

			// buCheckFlag is true only when the company manages every department, and it is passed
			// to the data call that returns the rows to process.
			bool buCheckFlag = beComp.BuManageMode == BuManageMode.All;
			List<BEDateZan> allDateZan;
			allDateZan = DAFactory.Instance.CreateDADateZan().CalcBalanceBroughtForward(buCheckFlag);

			var targetCollection = new List<BEDateZan>();

			// 繰越残高を部門単位で格納する
			var kurikoshiZanList = new Dictionary<int, BEDateZan>();
			// This is the first account in the company's pattern with the carry-forward group, and it is
			// the account that receives the summed P/L balance. If no account has that group, it
			// is null.
			var kurikosiKmk = kmkCollection.Find(target => target.IsGroupType(KmkAttributeGroupType.CarryforwardKmkFacilityPhraseAttribute));

			allDateZan.ForEach(beDateZan =>
			{
				// With isInTax the tax is folded in first: Dr 1000 with DrTax 100 becomes Dr 1100.
				// In every case the tax columns are zeroed, so the returned rows carry no separate
				// tax amount.
				if (isInTax)
				{
					beDateZan.DrMoney += beDateZan.DrTaxMoney;
					beDateZan.CrMoney += beDateZan.CrTaxMoney;
				}

				beDateZan.DrTaxMoney = decimal.Zero;
				beDateZan.CrTaxMoney = decimal.Zero;

				// 勘定科目を取得、取得できない場合非対象
				BEKmk beKmk = null;
				// Rows whose account is not in the company's pattern are skipped entirely and are
				// not returned.
				if (kmkDic.ContainsKey(beDateZan.KmkId))
				{
					beKmk = kmkDic[beDateZan.KmkId];
				}
				else
				{
					// 不正な勘定科目は対象外
					return;
				}

				// 貸借区分
				switch (beKmk.DrCrMode)
				{
					// The row is netted onto the account's normal side: a Dr account with Dr 1100
					// and Cr 300 becomes Dr 800, Cr 0. A mode other than these two leaves both
					// amounts as they are.
					case DrCrMode.Dr:
						beDateZan.DrMoney -= beDateZan.CrMoney;
						beDateZan.CrMoney = decimal.Zero;
						break;
					case DrCrMode.Cr:
						beDateZan.CrMoney -= beDateZan.DrMoney;
						beDateZan.DrMoney = decimal.Zero;
						break;
				}

				// ゼロ残高は対象外
				if (beDateZan.DrMoney == decimal.Zero && beDateZan.CrMoney == decimal.Zero)
				{
					// Rows that net to zero on both sides are dropped before they can add to a
					// carry-forward row.
					return;
				}

				// 損益科目または 繰越科目
				if (beKmk.IsGroupType(KmkAttributeGroupType.PLGroup)
						|| beKmk == kurikosiKmk)
				{
					// Without a carry-forward account, P/L rows (and rows of that account) are
					// dropped rather than summed.
					if (kurikosiKmk == null)
					{
						return;
					}
					BEDateZan kurikoshiZan = null;
					// One carry-forward row is kept per BuId, created on the department's first
					// P/L row; when BuId is zero for all rows this gives a single row.
					if (kurikoshiZanList.ContainsKey(beDateZan.BuId))
					{
						kurikoshiZan = kurikoshiZanList[beDateZan.BuId];
					}
					else
					{
						// The new carry-forward row starts with zero amounts and a Normal journal
						// class, and points at the carry-forward account.
						kurikoshiZan = new BEDateZan();
						kurikoshiZan.JournalClass = JournalClass.Normal;
						kurikoshiZan.ManageClass = ManageClass.NotManage;
						kurikoshiZan.BuId = beDateZan.BuId;
						kurikoshiZan.KmkId = kurikosiKmk.Id;
						kurikoshiZanList.Add(beDateZan.BuId, kurikoshiZan);
					}

					// Each amount is added on the carry-forward account's normal side as debit
					// minus credit, or credit minus debit. For example, on a Cr carry-forward
					// account, a P/L row of Cr 800 then a row of Dr 300 give Cr 500.
					switch (kurikosiKmk.DrCrMode)
					{
						case DrCrMode.Dr:
							kurikoshiZan.DrMoney += beDateZan.DrMoney - beDateZan.CrMoney;
							break;
						case DrCrMode.Cr:
							kurikoshiZan.CrMoney += beDateZan.CrMoney - beDateZan.DrMoney;
							break;
					}
				}
				else
				{
					// 損益科目でも、繰越科目でもない
					if (beKmk.IsGroupType(KmkAttributeGroupType.BSGroup))
					{
						// Only balance-sheet accounts are passed through; accounts outside both
						// the P/L group and the balance-sheet group are dropped.
						targetCollection.Add(beDateZan);
					}
				}
			});

			// Per-department carry-forward rows are appended after all balance-sheet rows.
			targetCollection.AddRange(kurikoshiZanList.Values.ToList());

			result.Target = targetCollection;
			return result;
		}

		[
		TransactionSupport(TransactionMode.Required),
		MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateAnnual + ExpErrCode)
		]
		BusinessResult IBCDateZanInternal.UpdateAnnual_Internal(List<BEDateZan> beDateZanList, bool reUpdate, List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEBu> beBuList, List<BEKmk> beOldKmkList)
		{
			BusinessResult result = new BusinessResult();

			BCDateZanMethodContext buc = new BCDateZanMethodContext(result);
			buc.Targets = beDateZanList;
			buc.MethodCode = MethodCode_UpdateAnnual;

			buc.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEDateZan>());
			// This constraint reads the rows while KmkId still holds source-side OrgIds, which is
			// why it has to run before the id mapping further down.
			buc.Constraints.Add(new ConstraintTransferZanToPLKmk(beKmkList, beOldKmkList));

			// A failed check returns before the delete, so no rows are removed when the checks
			// fail.
			if (buc.CheckConstraints().Status == BusinessStatus.Error) 
			{
				return result;
			}

			// 再更新を行うか
			if (reUpdate)
			{
				// With reUpdate, all Normal-journal rows are deleted before the new ones are
				// inserted.
				DAFactory.Instance.CreateDADateZan().Delete(JournalClass.Normal);
			}

			// An empty list returns here, after any reUpdate delete, so a re-update with no rows
			// leaves the Normal rows cleared.
			if (beDateZanList.Count == 0)
			{
				return result;
			}

			#region 転送対策
			// OrgIdによるキー付きDicを生成する
			// 部門
			Dictionary<int, BEBu> buOrgIdKeyDic = new Dictionary<int, BEBu>();
			// Each dictionary maps a master's OrgId to the master itself; with duplicate OrgIds
			// the first entry in list order wins.
			beBuList.ForEach(target =>
			{
				if (!buOrgIdKeyDic.ContainsKey(target.OrgId)) {
					buOrgIdKeyDic.Add(target.OrgId, target);
				}
			});

			// 勘定科目
			Dictionary<int, BEKmk> kmkOrgIdKeyDic = new Dictionary<int, BEKmk>();
			beKmkList.ForEach(target =>
			{
				if (!kmkOrgIdKeyDic.ContainsKey(target.OrgId))
				{
					kmkOrgIdKeyDic.Add(target.OrgId, target);
				}
			});

			// 補助科目
			Dictionary<int, BEHojo> hojoOrgIdKeyDic = new Dictionary<int, BEHojo>();
			beHojoList.ForEach(target =>
			{
				if (!hojoOrgIdKeyDic.ContainsKey(target.OrgId))
				{
					hojoOrgIdKeyDic.Add(target.OrgId, target);
				}
			});
			#endregion


			// ここから本番
			//===================================================================
			beDateZanList.ForEach(beDateZan =>
			{
				#region 必須にセットするもの

				// These fields are overwritten on every row, reUpdate or not, so whatever date,
				// tax and class values the caller set are discarded.
				beDateZan.Date = IntDate.Empty;
				beDateZan.JournalClass = JournalClass.Normal;
				beDateZan.DateClass = 0;
				beDateZan.ManageClass = ManageClass.NotManage;
				beDateZan.TaxClassId = 0;
				beDateZan.DrTaxMoney = decimal.Zero;
				beDateZan.CrTaxMoney = decimal.Zero;
				beDateZan.HsId = 0;
				beDateZan.CombinationMode = CombinationMode.None;

				#endregion

				// Only with reUpdate do the rows hold OrgIds that are translated to this side's
				// Ids; without it the ids are inserted as given.
				if (reUpdate)
				{
					//部門
					if (beDateZan.BuId != 0)
					{
						// Zero BuId and HojoId are left as zero, but KmkId is always looked up; an
						// OrgId with no entry throws KeyNotFoundException from the dictionary
						// indexer.
						beDateZan.BuId = buOrgIdKeyDic[beDateZan.BuId].Id;
					}
					//勘定科目
					var kmk = kmkOrgIdKeyDic[beDateZan.KmkId];
					beDateZan.KmkId = kmk.Id;
					// 繰越科目により貸方借方が逆転するチェック
					if (beDateZan.DrMoney != decimal.Zero && kmk.DrCrMode == DrCrMode.Cr)
					{
						// The amount moves to the target account's normal side with its sign
						// flipped: Dr 500 on a Cr account becomes Cr -500, Dr 0. The else-if means
						// only one flip is applied when both amounts are non-zero.
						beDateZan.CrMoney = beDateZan.DrMoney * (-1);
						beDateZan.DrMoney = 0;
					}
					else if (beDateZan.CrMoney != decimal.Zero && kmk.DrCrMode == DrCrMode.Dr)
					{
						beDateZan.DrMoney = beDateZan.CrMoney * (-1);
						beDateZan.CrMoney = 0;
					}


					//補助科目
					if (beDateZan.HojoId != 0)
					{
						beDateZan.HojoId = hojoOrgIdKeyDic[beDateZan.HojoId].Id;
					}
				}
			});


			// Insertion goes through the internal factory instance, so the batch gets
			// Create_Internal's checks, transaction attribute and foreign-key error mapping.
			BusinessResult createResult = BCFactory.Instance.CreateBCDateZanInternal().Create_Internal(beDateZanList);
			if (createResult.Status == BusinessStatus.Error)
			{
				// The inner error code is trimmed by this method's code length, as in
				// GetBalanceBroughtForward_Internal, and the inner result is attached for detail.
				buc.SetConstraintError(createResult.ErrorCode.Substring(MethodCode_UpdateAnnual.Length), createResult.ErrorMessage);
				result.InnerResult = createResult;
				return result;
			}
			return result;
		}

		/// <summary>
		/// 残高テーブルの本支社コードをクリアする
		/// </summary>
		/// <param name="hsID">本支社コード</param>
		/// <returns>処理結果</returns>
		[
		TransactionSupport(TransactionMode.Required),
		MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ClearHsID + ExpErrCode)
		]
		AccBusinessResult IBCDateZanInternal.ClearHsID_Internal(int hsID)
		{

			AccBusinessResult result = new AccBusinessResult();

			// 呼び出し元
			BCDateZanMethodContext buc = new BCDateZanMethodContext(result);

			// メソッドコード
			buc.MethodCode = MethodCode_ClearHsID;

			#region 制約を追加
			// All locks are taken before the head-office/branch id is cleared from the balance
			// rows.
			buc.Constraints.Add(new ConstraintBeginAllLocks());
			#endregion 制約を追加

			// 生成したメソッドで制約を実行する
			result = (AccBusinessResult)buc.CheckConstraints();

			// エラーがある場合
			if (result.Status == BusinessStatus.Error)
			{
				// On lock failure the holder is copied to the result, as in
				// CalculateDateZan_Internal.
				result.ExclusiveLockUser = buc.ExclusiveLockUser;
				return result;
			}

			// 残高テーブルの本支社コードをクリア
			DAFactory.Instance.CreateDADateZan().BatchClearHsID(hsID);

			// The locks are released only after BatchClearHsID returns normally.
			buc.Unlock();

			// エラーがなければ
			return result;
		}

        #endregion

        #region 制約

        /// <summary>
        /// Rejects an annual transfer when a source account's non-zero balance would land on a P/L
        /// account in the target area; it is given the target and source account lists and checks
        /// the context's Targets.
        /// </summary>
        private class ConstraintTransferZanToPLKmk : IBusinessConstraint
        {
            private readonly IEnumerable<BEKmk> m_UpdateAreaKmks;
            private readonly IEnumerable<BEKmk> m_OriginAreaKmks;

            public ConstraintTransferZanToPLKmk(IEnumerable<BEKmk> updateAreaKmks, IEnumerable<BEKmk> originAreaKmks)
            {
                m_UpdateAreaKmks = updateAreaKmks;
                m_OriginAreaKmks = originAreaKmks;
            }

            #region IBusinessConstraint メンバ

            /// <summary>
            /// [TORMETO.BaseFramework.BusinessComponent.IBusinessConstraint]
            /// 制約チェック
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var bcContext = methodContext as BCDateZanMethodContext;
                // No error account means the check passes and nothing is recorded.
                var errorKmk = FindErrorKmk(bcContext);

                if (errorKmk == null) return;

                // 更新元勘定科目
                var originKmk = m_OriginAreaKmks.FirstOrDefault(target => target.Id == errorKmk.OrgId);
                // Error "543" is set with a message naming the source account whose Id equals the
                // target account's OrgId, followed by the target account.
                methodContext.SetConstraintError("543", CreateMessage(originKmk, errorKmk));
            }

            private BEKmk FindErrorKmk(BCDateZanMethodContext bcContext)
            {
                // 科目Id -> BE変換
                var dateZanLookup = bcContext.Targets.ToLookup(target => target.KmkId);

                // Rows are grouped by KmkId, which still holds source OrgIds; a P/L target account
                // fails when any row grouped under its OrgId nets to non-zero. Of several failing
                // accounts, only the first in list order is reported.
                return (
                    m_UpdateAreaKmks
                    .Where(target => target.IsGroupType(KmkAttributeGroupType.PLGroup))
                    .Where(plKmk => dateZanLookup[plKmk.OrgId].Any(target => ExistsZanMoney(target)))
                ).FirstOrDefault();
            }

            private string CreateMessage(BEKmk originKmk, BEKmk updateAreaKmk)
            {
                StringBuilder messageBuilder = new StringBuilder();
                messageBuilder.AppendFormat("更新元領域の勘定科目 '{0} {1}' は貸借対照表科目です。", originKmk.Code, originKmk.Name);
                messageBuilder.AppendLine();
                messageBuilder.AppendFormat("転送先の勘定科目として関連付いている '{0} {1}' は損益計算書科目のため、残高を転送できません。", updateAreaKmk.Code, updateAreaKmk.Name);
                messageBuilder.AppendLine();
                messageBuilder.Append("詳細はヘルプの「マスターの関連付けについて」をご確認ください。");

                return messageBuilder.ToString();
            }

            private bool ExistsZanMoney(BEDateZan dateZan)
            {
                // The balance counts as present when debit minus credit is non-zero: Dr 200 and Cr
                // 200 give zero and pass, Dr 200 and Cr 50 give 150 and fail.
                return (dateZan.DrMoney - dateZan.CrMoney) != decimal.Zero;
            }

            #endregion
        }

        #endregion
	}

}
