/*
 * Runs the business operations for automatic journal entries (BEAuto objects holding an
 * AutoEntryList of lines): create, batch create and import, modify, erase, find, get, counts, code
 * change, and internal bulk operations that other components call. Each operation builds a
 * BCAutoMethodContext around a new result, registers constraint objects, runs CheckConstraints and
 * returns early on Error, and only then calls the DAAuto object from DAFactory. Unique-key and
 * foreign-key violations raised during a write are matched by name against DbConstraints and
 * turned into constraint errors with codes 001, 010 or 007. Any other name is rethrown. Create,
 * Modify and Erase hand their work to private Core methods, which fill the @Code and @Name
 * placeholders of their operation-log templates after a successful write.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using TORMETO.Acc;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
	#region BCAutoクラスの宣言

    /// <summary>
    /// 自動仕訳用のビジネスコンポーネントクラスです。
    /// </summary>
	[
	TORMETO.BaseFramework.ExceptionContextAttribute(
		BCAuto.Info, BCAuto.ErrCode, TORMETO.BaseFramework.ServerLayerType.BusinessComponent),
	TORMETO.BaseFramework.LoggingContextAttribute,
	TORMETO.BaseFramework.SessionContextAttribute(TORMETO.BaseFramework.SessionMode.Required),
	TORMETO.BaseFramework.OperationLogContextAttribute
	]
	public class BCAuto : ContextBoundObject, IBCAutoInternal, IBCAuto
	{
		#region プライベートメンバ変数および定数の宣言

		/// <summary>
		/// モジュール識別子を定義します。(値は("自動仕訳"とする)
		/// </summary>
		internal const string Info = "自動仕訳";
		/// <summary>
		/// モジュールグループを定義します。(値は("BCAUT"とする)
		/// </summary>
		internal const string ErrCode = "BCAUT";
        /// <summary>
		/// 例外エラーコードを定義します(値は("900")とする)。
		/// </summary>
		internal const string ExpErrCode = "900";

		/// <summary>新規登録メソッドのメソッドコードを定義します。</summary>
		private const string MethodCode_Create = ErrCode + "010";
		/// <summary>一括作成メソッドのメソッドコードを定義します。</summary>
		private const string MethodCode_BatchCreate = ErrCode + "601";
		/// <summary>更新メソッドのメソッドコードを定義します。</summary>
		private const string MethodCode_Modify = ErrCode + "020";
		/// <summary>[不使用]マスタ参照明細更新メソッドのメソッドコード。</summary>
		private const string MethodCode_ModifyEntry = ErrCode + "510";
		/// <summary>削除メソッドのメソッドコードを定義します。</summary>
		private const string MethodCode_Erase = ErrCode + "030";
		/// <summary>検索メソッドのメソッドコードを定義します。</summary>
		private const string MethodCode_Find = ErrCode + "050";
		/// <summary>取得メソッドのメソッドコードを定義します。</summary>
		private const string MethodCode_Get = ErrCode + "060";
		/// <summary>件数取得メソッドのメソッドコードを定義します。</summary>
		private const string MethodCode_GetCount = ErrCode + "070";
		/// <summary>登録データ件数取得メソッドのメソッドコードを定義します。</summary>
		private const string MethodCode_GetDataCount = ErrCode + "071";
		/// <summary>コード変更メソッドのメソッドコードを定義します。</summary>
		private const string MethodCode_ChangeCode = ErrCode + "040";
		/// <summary>不使用マスタ参照取得メソッドのメソッドコードを定義します。</summary>
		private const string MethodCode_GetContainMasterCount = ErrCode + "310";
		/// <summary>キャッシュ同期メソッドのメソッドコードを定義します。</summary>
		private const string MethodCode_SyncCache = ErrCode + "120";
        /// <summary>消費税年度更新用メソッドのメソッドコードを定義します。</summary>
		private const string MethodCode_UpdateAnnual = ErrCode + "951";
		/// <summary>一括削除用メソッドのメソッドコードを定義します。</summary>
		private const string MethodCode_BatchErase = ErrCode + "701";
		/// <summary>消費税5%変更用メソッドのメソッドコードを定義します。</summary>
		private const string MethodCode_Update5PercentTaxClass = ErrCode + "659";
		/// <summary>消費税8%変更用メソッドのメソッドコードを定義します。</summary>
		private const string MethodCode_Update8PercentTaxClass = ErrCode + "676";
		///<summary>作成データ初期化用メソッドのメソッドコードを定義します。</summary>
		private const string MethodCode_Initialize = ErrCode + "703";

		/// <summary>呼ばれたメソッドの種別</summary>
		private enum CalledMethodType
		{ Create, BatchCreate, BatchCreateForReceive }
		#endregion

		#region 新規登録メソッドの宣言

		/// <summary>
		/// 入力された [自動仕訳] をデータベースへ新規登録します。
		/// </summary>
		/// <param name="beAuto">[自動仕訳] ビジネスエンティティ</param>
		/// <returns>[自動仕訳] ビジネスエンティティ</returns>
		[TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Create,
			ErrCode = ErrCode + "010" + ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupportAttribute(TORMETO.BaseFramework.TransactionMode.Required)]
        public BusinessEntityResult<BEAuto> Create(BEAuto beAuto)
        {
            //戻り値の作成
            BusinessEntityResult<BEAuto> result = new BusinessEntityResult<BEAuto>();

            //事前条件のチェック
            BCMethodContext methodContext = new BCAutoMethodContext(result);
            // Create checks only that the entity is not null. CreateCore, called with
            // CalledMethodType.Create, adds the entry-line checks, the master retrieval, the input
            // lock and the sub-account combination check.
            methodContext.Target = beAuto;
            methodContext.MethodCode = MethodCode_Create;
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            // The result that CheckConstraints returns replaces the local one, so on Error it is
            // what the caller receives, and the database is never reached.
            result = (BusinessEntityResult<BEAuto>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
				return result;

            // The work runs on a separate BCAuto instance. CreateCore builds its own result, so
            // the precheck result above is dropped on success.
            result = new BCAuto().CreateCore(beAuto,
                CalledMethodType.Create);

			// Returns CreateCore's result as is: Target holds the stored entity on success, or the
			// error code and message on failure.
			return result;
		}

		/// <summary>
		/// 入力された [自動仕訳] 一覧をデータベースへ一括登録します。
		/// </summary>
		/// <param name="beAutoList">[自動仕訳] ビジネスエンティティ一覧</param>
		/// <returns>[自動仕訳] ビジネスエンティティ一覧</returns>
		[TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Create,
			ErrCode = ErrCode + "601" + ExpErrCode)]
		[TORMETO.BaseFramework.TransactionSupportAttribute(
			TORMETO.BaseFramework.TransactionMode.Required)]
		public BusinessEntityResult<List<BEAuto>> BatchCreate(List<BEAuto> beAutoList)
		{
			//戻り値の作成
			var result = new BusinessEntityResult<List<BEAuto>>();
            //事前条件のチェック
            var methodContext = new BCAutoMethodContext(result);
            // Targets holds the whole list for the collection check. Target is set to one entity
            // at a time inside the loop below, so the same context serves both stages.
            methodContext.Targets = beAutoList;
            methodContext.MethodCode = MethodCode_BatchCreate;

            //対象データなしチェック
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEAuto>());
            // A null or empty list fails here, and the method returns result, the object the
            // context was built around, without inserting anything.
            var checkResult = methodContext.CheckConstraints();
            if (checkResult.Status == BusinessStatus.Error)
            {
                return result;
            }

            //一括登録可能チェック
            methodContext.Constraints.Clear();
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintNotNullAutoEntry());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpecAutoEntry());
            methodContext.Constraints.Add(new ExceptionConstraintNoAutoEntry());
            methodContext.Constraints.Add(new ExceptionConstraintTooAutoEntry());
            methodContext.Constraints.Add(new ExceptionConstraintNoAutoEntryLine());

            // List.Exists works as a loop that stops at the first entity failing a check. The
            // insert comes after the loop, so nothing is written unless every entity passes.
            var exist = beAutoList.Exists(target =>
                {
                    // SetEntryLineNumber runs before the checks, in the same order as in
                    // CreateCore. Each entity is therefore checked in the same state in which it
                    // is later inserted.
                    target.SetEntryLineNumber();
                    methodContext.Target = target;
                    checkResult = methodContext.CheckConstraints();
                    if (checkResult.Status == BusinessStatus.Error)
                    {
                        // Substring(8) drops the first eight characters of the failed entity's
                        // error code. Eight is the length of every method code here: the
                        // five-character ErrCode plus three digits, for example BCAUT601. The
                        // remainder is set again under this method's context together with the
                        // original message.
                        methodContext.SetConstraintError(checkResult.ErrorCode.Substring(8),
                                                         checkResult.ErrorMessage);
                        return true;
                    }
                    return false;
                });

            // When validation fails, nothing has been written, and the method returns before the
            // database call.
            if (exist)
                return result;

            var beAutoRegistedList = new List<BEAuto>();
		    try
		    {
		        // All entities go to the database in one BatchInsertWrapper call. A key or
		        // reference violation on any row surfaces as one of the two exceptions caught
		        // below.
		        beAutoRegistedList = DAFactory.Instance.CreateDAAuto()
		                                      .BatchInsertWrapper(beAutoList);
		    }
		    catch (DuplicateKeyConstraintException dex)
		    {
                ConstraintUnique cu = null;
                // The constraint name reported by the database picks the error. A duplicate auto
                // code gives 001, and a duplicate line number inside one auto gives 010. Any other
                // name is rethrown with a bare throw, which keeps the original stack trace.
                switch (dex.Constraint)
                {
                    // 同一[コード]チェック
                    case DbConstraints.UK_Auto_Code:
                        // The batch messages use the forms that take only Info and an operation
                        // name, not a single entity, unlike CreateCore, which passes beAuto into
                        // its messages.
                        cu = new ConstraintUnique("001",
                            ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "一括作成"));
                        break;
                    // 自動仕訳内の同一[行番号]チェック
                    case DbConstraints.UK_AutoEntry_AutoId_LineNumber:
                        cu = new ConstraintUnique("010",
                            ErrorMessageConstraint.GetUniqueIdMessage2(Info));
                        break;
                    default:
                        throw;
                }
                // SetConstraintError records the unique-constraint error on the context, and its
                // return value, cast back to the list result type, is what the caller receives.
                return (BusinessEntityResult<List<BEAuto>>)methodContext.
                    SetConstraintError(cu);
		    }
		    catch (ReferenceConstraintException rex)
		    {
                ConstraintReferenceTo crt = null;
                // Each master has a debit and a credit foreign key. Both names of a pair fall
                // through to one case, so one message covers either side. Every mapped case uses
                // code 007 and names the missing master: department, account, sub-account or tax
                // class.
                switch (rex.Constraint)
                {
                    case DbConstraints.FK_AutoEntry_DrBuId:
                    case DbConstraints.FK_AutoEntry_CrBuId:
                        crt = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                                Info, "部門"));
				        break;
                    case DbConstraints.FK_AutoEntry_DrKmkId:
                    case DbConstraints.FK_AutoEntry_CrKmkId:
                        crt = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                                Info, "勘定科目"));
				        break;
                    case DbConstraints.FK_AutoEntry_DrHojoId:
                    case DbConstraints.FK_AutoEntry_CrHojoId:
                        crt = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                                Info, "補助科目"));
				        break;
                    case DbConstraints.FK_AutoEntry_DrTaxClassId:
                    case DbConstraints.FK_AutoEntry_CrTaxClassId:
                        crt = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1(
                                Info, "税区分"));
                        break;
                    default:
                        throw;
                }
                // As with the unique case, the reference error goes through SetConstraintError,
                // and any unmapped foreign-key name has already been rethrown.
                return (BusinessEntityResult<List<BEAuto>>)methodContext.
                    SetConstraintError(crt);
            }
            if (exist)
                return result;

            //正常終了
		    result.Target = beAutoRegistedList;
			return result;
		}

        /// <summary>
        /// 自動仕訳一覧を保存します。
        /// </summary>
        /// <param name="beAutoList">保存対象のビジネスエンティティ一覧。</param>
        /// <param name="continueInError">エラー時処理を継続する場合はTrue</param>
        /// <returns>検証・保存結果のビジネスエンティティ一覧</returns>
        [TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Create,
            ErrCode = ErrCode + "601" + ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupportAttribute(
            TORMETO.BaseFramework.TransactionMode.NotSupported)]
        public BEAutoResultList BatchCreateForReceive(
            List<BEAuto> beAutoList, bool continueInError)
        {
            // Entities are created one at a time through CreateCoreWrapper on a separate instance.
            // This method runs with TransactionMode.NotSupported, so with the per-entity
            // transaction on the wrapper, a failure on one entity does not roll back the entities
            // created before it.
            var bcAuto = new BCAuto();
            BusinessEntityResult<BEAuto> result = null;
            var resultList = new BEAutoResultList();

            // 操作ログ
            BEOperationLog beOpLog = null;
            var beOpLogList = new List<BEOperationLog>();
            // The template is filled with each created entity's Code and Name. For example, code
            // A01 named Rent gives 自動仕訳[A01 Rent]を作成.
            string opLogFormat = "自動仕訳[{0} {1}]を作成";
            // The context wraps resultList only to carry the method code. No constraints are
            // registered on it.
            var methodContext = new BCAutoMethodContext(resultList);
            methodContext.MethodCode = MethodCode_BatchCreate;
            try
            {
                // Exists serves as a loop whose lambda returns true to stop. Each entity it
                // reaches, passed or failed, adds exactly one result to resultList.Target, in
                // input order.
                beAutoList.Exists(beAuto =>
                {
                    // CreateCoreWrapper runs CreateCore on the import path. That path skips the
                    // entry-shape constraints and checks only sub-account combinations before
                    // inserting.
                    result = bcAuto.CreateCoreWrapper(beAuto);
                    if (result.Status == BusinessStatus.Error)
                    {
                        // A failed result keeps its own code and message and gets the input entity
                        // as Target, so the caller can see which entity was rejected and why.
                        result.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                        result.Target = beAuto;
                        resultList.Target.Add(result);
                        // Returning true ends Exists at this entity when continueInError is false.
                        // Returning false moves on to the next entity, so with continueInError
                        // every entity is attempted.
                        return continueInError ? false : true;
                    }

                    resultList.Target.Add(result);

                    // 操作ログ
                    beOpLog = new BEOperationLog();
                    beOpLog.TargetEntityName = "勘定科目";
                    beOpLog.Type = OperationLogType.Create;
                    beOpLog.Summary = string.Format(opLogFormat, beAuto.Code, beAuto.Name);
                    beOpLogList.Add(beOpLog);

                    return false;
                });
            }
            finally
            {
                // 操作ログを記録する
                var bcOpLog = BCCommonFactory.Instance.CreateBCOperationLog();
                bcOpLog.BatchEntry(beOpLogList);
            }

            // The returned list holds one result per attempted entity. Its own Status is not set
            // from the individual results, so callers inspect each element.
            return resultList;
        }

		/// <summary>
		/// オーバーロード対応のため、一括取込用のラッパーを作成しました。
		/// </summary>
		[TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Create,
			ErrCode = ErrCode + "601" + ExpErrCode)]
		[TORMETO.BaseFramework.TransactionSupportAttribute(TORMETO.BaseFramework.TransactionMode.RequiresNew)]
		private BusinessEntityResult<BEAuto> CreateCoreWrapper(BEAuto beAuto)
		{
			// This wrapper exists so the per-entity RequiresNew transaction attribute applies,
			// instead of the Required attribute on CreateCore.
			return CreateCore(beAuto, CalledMethodType.BatchCreateForReceive);
		}

		/// <summary>
		/// 入力された [自動仕訳] をデータベースへ新規登録します。
		/// </summary>
		/// <param name="beAuto">[自動仕訳] ビジネスエンティティ</param>
		/// <returns>[自動仕訳] ビジネスエンティティ</returns>
		[TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Create,
            ErrCode = ErrCode + "010" + ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupportAttribute(TORMETO.BaseFramework.TransactionMode.Required)]
        [TORMETO.BaseFramework.OperationLogEntry(
            OperationLogType.Create, "自動仕訳[@Code @Name]を作成", ForceTarget=true)]
        private BusinessEntityResult<BEAuto> CreateCore(BEAuto beAuto,
            CalledMethodType calledType)
        {
            // SetEntryLineNumber runs on every call path before the constraints and the insert.
            // The entries therefore reach the checks and InsertWrapper in the same prepared state.
            beAuto.SetEntryLineNumber();

            //戻り値の作成
            BusinessEntityResult<BEAuto> result = new BusinessEntityResult<BEAuto>();

            //事前条件のチェック
            BCAutoMethodContext methodContext = new BCAutoMethodContext(result);
            methodContext.Target = beAuto;
            methodContext.MethodCode = MethodCode_Create;
            // The import path (BatchCreateForReceive) skips every entry-shape constraint in this
            // block and keeps only the sub-account combination check added after it.
            if (calledType != CalledMethodType.BatchCreateForReceive)
            {
                methodContext.Constraints.Add(new ExceptionConstraintNotNull());
                methodContext.Constraints.Add(new ExceptionConstraintNotNullAutoEntry());
                methodContext.Constraints.Add(new ExceptionConstraintSpec());
                methodContext.Constraints.Add(new ExceptionConstraintConditionSpecAutoEntry());
                methodContext.Constraints.Add(new ExceptionConstraintNoAutoEntry());
                methodContext.Constraints.Add(new ExceptionConstraintTooAutoEntry());
                methodContext.Constraints.Add(new ExceptionConstraintNoAutoEntryLine());

                // Only a direct Create loads the company and account masters and takes the
                // per-entity input lock. RetrieveComp and RetrieveKmk run only when the context
                // has not cached them yet. A failure copies the context's error into result and
                // returns before any constraint runs.
                if (calledType == CalledMethodType.Create)
                {
                    // ビジネスエンティティの属性をチェックする時に必ず必要となるマスタ情報を取得する
                    if (methodContext.Comp == null && !methodContext.RetrieveComp())
                    {
                        // The error is copied from methodContext.BusinessResult into the local
                        // result, so the caller sees the retrieval failure with the code and
                        // message that the retrieval recorded.
                        result.SetErrorInfo(methodContext.BusinessResult.ErrorCode,
                            methodContext.BusinessResult.ErrorMessage);
                        return result;
                    }
                    if (methodContext.KmkDictionary == null && !methodContext.RetrieveKmk(beAuto))
                    {
                        result.SetErrorInfo(methodContext.BusinessResult.ErrorCode,
                            methodContext.BusinessResult.ErrorMessage);
                        return result;
                    }

                    // 入力ロック：個別
                    methodContext.Constraints.Add(
                    new ConstraintInputLockEntity(ConstraintCheckType.Register));
                }
            }
            // Every call type except BatchCreate adds the sub-account combination check, so both
            // Create and the import path run it.
            if (calledType != CalledMethodType.BatchCreate)
            {
                // 許可補助存在チェック・・・データベースの登録エラーが分かりづらいため、最初のデータベース登録場所に移動できず
                methodContext.Constraints.Add(new ConstraintExistHojoCombinationAuto());
            }
            // The constraints run against the registered list. For a direct Create this includes
            // the input lock, which is taken before the insert below.
            result = (BusinessEntityResult<BEAuto>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
				return result;

			try
			{
				// InsertWrapper returns the stored entity, which becomes result.Target on success.
				result.Target =  DAFactory.Instance.CreateDAAuto().InsertWrapper(beAuto);
			}
			catch (DuplicateKeyConstraintException dex)
			{
                ConstraintUnique cu = null;
				// Same mapping as in BatchCreate, but the code message names beAuto, and the
				// line-number message names the entry lines instead of the auto.
				switch (dex.Constraint)
				{
					// 同一[コード]チェック
					case DbConstraints.UK_Auto_Code:
                        cu = new ConstraintUnique("001",
                            ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beAuto));
						break;
					// 自動仕訳内の同一[行番号]チェック
					case DbConstraints.UK_AutoEntry_AutoId_LineNumber:
                        cu = new ConstraintUnique("010",
                            ErrorMessageConstraint.GetUniqueIdMessage2("自動仕訳内容"));
						break;
					default:
						throw;
				}
                // On a mapped duplicate, the error returned from SetConstraintError is cast to the
                // single-entity result type and handed back. The operation-log placeholders below
                // are then left unset.
                return (BusinessEntityResult<BEAuto>)methodContext.
                    SetConstraintError(cu);
            }
            catch (ReferenceConstraintException rex)
            {
				ConstraintReferenceTo crt = null;
				// GetNotExistRefMasterMessage3 receives beAuto, so the message identifies the
				// entity as well as the missing master, unlike the entity-less form in
				// BatchCreate.
				switch (rex.Constraint)
				{
                    case DbConstraints.FK_AutoEntry_DrBuId:
                    case DbConstraints.FK_AutoEntry_CrBuId:
                        crt = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage3(
                                Info, beAuto, "部門"));
				        break;
                    case DbConstraints.FK_AutoEntry_DrKmkId:
                    case DbConstraints.FK_AutoEntry_CrKmkId:
                        crt = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage3(
                                Info, beAuto, "勘定科目"));
				        break;
                    case DbConstraints.FK_AutoEntry_DrHojoId:
                    case DbConstraints.FK_AutoEntry_CrHojoId:
                        crt = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage3(
                                Info, beAuto, "補助科目"));
				        break;
                    case DbConstraints.FK_AutoEntry_DrTaxClassId:
                    case DbConstraints.FK_AutoEntry_CrTaxClassId:
                        crt = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage3(
                                Info, beAuto, "税区分"));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BEAuto>)methodContext.
                    SetConstraintError(crt);
            }

            // The @Code and @Name placeholders of the OperationLogEntry template are filled only
            // for a direct Create. The import path logs through BatchCreateForReceive's own list
            // instead.
            if (calledType == CalledMethodType.Create)
            {
                var bpContext = CallContextAccessor.GetBPContext();
                bpContext.SetOpLogSummary("@Code", beAuto.Code);
                bpContext.SetOpLogSummary("@Name", beAuto.Name);
            }

			// On success, result.Target holds the stored entity from InsertWrapper. On any
			// constraint error, the method has already returned.
			return result;
		}

		#endregion

		#region 更新メソッドの宣言

		/// <summary>
		/// 入力された [自動仕訳] を基にデータベースを更新します。
		/// </summary>
		/// <param name="beAuto">[自動仕訳] ビジネスエンティティ</param>
		/// <returns>[自動仕訳] ビジネスエンティティ</returns>
		[TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Modify,
			ErrCode = ErrCode + "020" + ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupportAttribute(TORMETO.BaseFramework.TransactionMode.Required)]
        public BusinessEntityResult<BEAuto> Modify(BEAuto beAuto)
        {
            //戻り値の作成
            BusinessEntityResult<BEAuto> result = new BusinessEntityResult<BEAuto>();

            //事前条件のチェック
            BCMethodContext methodContext = new BCAutoMethodContext(result);
            // Modify checks only for null. ModifyCore, called with checkConstraints true, does the
            // master retrieval, locking and all other checks.
            methodContext.Target = beAuto;
            methodContext.MethodCode = MethodCode_Modify;
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            result = (BusinessEntityResult<BEAuto>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
				return result;

            // As in Create, the core runs on a new BCAuto instance, and its result replaces the
            // precheck result.
            result = new BCAuto().ModifyCore(beAuto, true);

			return result;
		}

        /// <summary>
        /// ほかビジネスコンポーネントからの呼び出し用メソッドの定義です。
        /// </summary>
        [TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Modify,
			ErrCode = ErrCode + "070" + ExpErrCode)]
		[TORMETO.BaseFramework.TransactionSupportAttribute(
			TORMETO.BaseFramework.TransactionMode.Required)]
		AccBusinessResult IBCAutoInternal.ModifyEntry_Internal(
            EntryItemType entryItemType, List<int> idList, bool denial)
		{
            AccBusinessResult result = new AccBusinessResult();
			// A null or empty id list returns a new, successful result without touching the
			// database or writing a sync log.
			if (idList == null || idList.Count == 0)
                return result;

            DAAuto da = DAFactory.Instance.CreateDAAuto();
            // The item type picks the reference update. Kmk also deletes rows left without an
            // account, Bu uses only the first id together with the denial flag, and any other type
            // throws TormetoException before a sync log is written.
            switch (entryItemType)
            {
                case EntryItemType.Kmk:
                    // 科目の参照明細更新
                    da.UpdateRefKmkAuto(idList);
                    // ゴミ掃除： 補助、部門が 0以外だけど、科目は0になっている行は消す
                    da.DeleteNotRefKmkAuto();
					break;
                case EntryItemType.Hojo:
                    // 補助の参照明細更新
                    da.UpdateRefHojoAuto(idList);
					break;
                case EntryItemType.Bu:
                    // 部門の参照明細更新
                    da.UpdateRefBuAuto(idList[0], denial);
					break;
                default:
                    throw new TormetoException();
            }

            // 全レコード更新
            da.WriteSyncLog_AllRecordUpdate();

            // The sync log for all records is written after each of the three updates, and then
            // the empty success result is returned.
            return result;
		}


        /// <summary>
        /// Modifyメソッドの実体です
        /// </summary>
        /// <param name="beAuto">更新対象自動仕訳</param>
        /// <param name="checkConstraints">事前条件チェック</param>
        /// <returns>実行結果</returns>
        [TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Modify,
            ErrCode = ErrCode + "020" + ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupportAttribute(TORMETO.BaseFramework.TransactionMode.Required)]
        [TORMETO.BaseFramework.OperationLogEntry(
            OperationLogType.Modify, "自動仕訳[@Code @Name]を修正", ForceTarget=true)]
        private BusinessEntityResult<BEAuto> ModifyCore(BEAuto beAuto, bool checkConstraints)
        {
            // As in CreateCore, line numbers are set before any check or update.
            beAuto.SetEntryLineNumber();

            //戻り値の作成
            BusinessEntityResult<BEAuto> result = new BusinessEntityResult<BEAuto>();

            //事前条件のチェック
            BCAutoMethodContext methodContext = new BCAutoMethodContext(result);
            methodContext.Target = beAuto;
            methodContext.MethodCode = MethodCode_Modify;
            // With checkConstraints false, the method goes straight to the update. No masters are
            // loaded, no lock is taken and Source is never filled, which is why the log block at
            // the end is skipped too.
            if (checkConstraints)
            {

                // ビジネスエンティティの属性をチェックする時に必ず必要となるマスタ情報を取得する
                if (methodContext.Comp == null && !methodContext.RetrieveComp())
                {
                    result.SetErrorInfo(methodContext.BusinessResult.ErrorCode,
                        methodContext.BusinessResult.ErrorMessage);
                    return result;
                }
                if (methodContext.KmkDictionary == null && !methodContext.RetrieveKmk(beAuto))
                {
                    result.SetErrorInfo(methodContext.BusinessResult.ErrorCode,
                        methodContext.BusinessResult.ErrorMessage);
                    return result;
                }

                // ConstraintBeginLock is registered before ConstraintExist and ConstraintUpdate,
                // so the record is locked before its existence and update state are checked.
                // ExceptionConstraintCode is part of the update checks but not of the create
                // checks.
                methodContext.Constraints.Add(new ExceptionConstraintNotNull());
                methodContext.Constraints.Add(new ExceptionConstraintNotNullAutoEntry());
                methodContext.Constraints.Add(new ExceptionConstraintSpec());
                methodContext.Constraints.Add(new ExceptionConstraintConditionSpecAutoEntry());
                methodContext.Constraints.Add(new ConstraintBeginLock());
                methodContext.Constraints.Add(new ConstraintExist(true, "003",
                    ErrorMessageConstraint.GetNotExistMessage3(Info, beAuto)));
                methodContext.Constraints.Add(new ConstraintUpdate("004",
                    ErrorMessageConstraint.GetUpdateMessage3(Info, beAuto)));
                methodContext.Constraints.Add(new ExceptionConstraintCode());
                methodContext.Constraints.Add(new ExceptionConstraintNoAutoEntry());
                methodContext.Constraints.Add(new ExceptionConstraintTooAutoEntry());
                methodContext.Constraints.Add(new ExceptionConstraintNoAutoEntryLine());
                //入力ロック：個別
                methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));
                // 許可補助存在チェック・・・データベースの登録エラーが分かりづらいため、最初のデータベース登録場所に移動できず
                methodContext.Constraints.Add(new ConstraintExistHojoCombinationAuto());
                // A failed check returns here, before UpdateWrapper runs.
                result = (BusinessEntityResult<BEAuto>)methodContext.CheckConstraints();
                if (result.Status == BusinessStatus.Error)
                    return result;
            }

            try
            {
                int updateCount;
                // UpdateWrapper reports the affected row count through updateCount, which is not
                // read afterwards. result.Target is the stored entity it returns.
                result.Target = DAFactory.Instance.CreateDAAuto().UpdateWrapper(beAuto, out updateCount);
            }
            catch (DuplicateKeyConstraintException dex)
            {
                ConstraintUnique cu = null;
                // Only the line-number key is mapped on update. A duplicate on the auto code or
                // any other key is rethrown.
                switch (dex.Constraint)
                {
                    // 自動仕訳内の同一[行番号]チェック
                    case DbConstraints.UK_AutoEntry_AutoId_LineNumber:
                        cu = new ConstraintUnique("010",
                            ErrorMessageConstraint.GetUniqueIdMessage2("自動仕訳内容"));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BEAuto>)methodContext.
                    SetConstraintError(cu);
            }
            catch (ReferenceConstraintException rex)
            {
				ConstraintReferenceTo crt = null;
				// The reference mapping is the same as in CreateCore: code 007, with a message
				// naming the entity and the missing master.
				switch (rex.Constraint)
				{
                    case DbConstraints.FK_AutoEntry_DrBuId:
                    case DbConstraints.FK_AutoEntry_CrBuId:
                        crt = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage3(
                                Info, beAuto, "部門"));
				        break;
                    case DbConstraints.FK_AutoEntry_DrKmkId:
                    case DbConstraints.FK_AutoEntry_CrKmkId:
                        crt = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage3(
                                Info, beAuto, "勘定科目"));
				        break;
                    case DbConstraints.FK_AutoEntry_DrHojoId:
                    case DbConstraints.FK_AutoEntry_CrHojoId:
                        crt = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage3(
                                Info, beAuto, "補助科目"));
				        break;
                    case DbConstraints.FK_AutoEntry_DrTaxClassId:
                    case DbConstraints.FK_AutoEntry_CrTaxClassId:
                        crt = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage3(
                                Info, beAuto, "税区分"));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BEAuto>)methodContext.
                    SetConstraintError(crt);
            }

            // Releases the lock taken by ConstraintBeginLock once the update has succeeded.
            methodContext.Unlock();

            if (checkConstraints)
            {
                // Source holds the record as loaded during the constraint checks. The detail row
                // therefore records the name before and after the change, for example Rent changed
                // to Office rent.
                var beAutoBefore = methodContext.Source as BEAuto;
                var bpContext = CallContextAccessor.GetBPContext();
                bpContext.SetOpLogSummary("@Code", beAuto.Code);
                bpContext.SetOpLogSummary("@Name", beAuto.Name);
                bpContext.CurrentOpLog.AddDetailValue("自動仕訳名", beAutoBefore.Name, beAuto.Name);
            }

			// result.Target is the updated entity returned by UpdateWrapper.
			return result;
		}

		#endregion

		#region 削除メソッドの宣言

		/// <summary>
		/// 入力された [自動仕訳] をデータベースから削除します。
		/// </summary>
		/// <param name="beAuto">[自動仕訳] ビジネスエンティティ</param>
		/// <returns>Anyエンティティ</returns>
		[TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Erase,
			ErrCode = ErrCode + "030" + ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupportAttribute(TORMETO.BaseFramework.TransactionMode.Required)]
		public BusinessResult Erase(BEAuto beAuto)
		{
            BusinessResult result;
            // Erase runs no check of its own. EraseCore, with checkConstraints true, loads the
            // masters, takes the lock and checks existence and update state.
            result = new BCAuto().EraseCore(beAuto, true);
            return result;
		}

		/// <summary>
		/// 入力された [自動仕訳] をデータベースから削除します。
		/// </summary>
		/// <param name="beAuto">[自動仕訳] ビジネスエンティティ</param>
		/// <returns>Anyエンティティ</returns>
		[TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Erase,
			ErrCode = ErrCode + "030" + ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupportAttribute(TORMETO.BaseFramework.TransactionMode.Required)]
        [TORMETO.BaseFramework.OperationLogEntry(
            OperationLogType.Erase, "自動仕訳[@Code @Name]を削除", ForceTarget=true)]
		private BusinessResult EraseCore(BEAuto beAuto, bool checkConstraints)
		{
            BusinessResult result = new BusinessResult();
			BCAutoMethodContext methodContext = new BCAutoMethodContext(result);
			methodContext.Target = beAuto;
			methodContext.MethodCode = MethodCode_Erase;
            // As in ModifyCore, the masters are loaded before the constraints that depend on them,
            // and a failed retrieval returns before any lock is taken.
            if (checkConstraints)
			{

                // ビジネスエンティティの属性をチェックする時に必ず必要となるマスタ情報を取得する
                if (methodContext.Comp == null && !methodContext.RetrieveComp())
                {
                    result.SetErrorInfo(methodContext.BusinessResult.ErrorCode,
                        methodContext.BusinessResult.ErrorMessage);
                    return result;
                }
                if (methodContext.KmkDictionary == null && !methodContext.RetrieveKmk(beAuto))
                {
                    result.SetErrorInfo(methodContext.BusinessResult.ErrorCode,
                        methodContext.BusinessResult.ErrorMessage);
                    return result;
                }

                // Erase registers no entry-line checks, and it checks the input lock with
                // ConstraintCheckType.Erase rather than Register.
                methodContext.Constraints.Add(new ExceptionConstraintNotNull());
				methodContext.Constraints.Add(new ExceptionConstraintSpec());
				methodContext.Constraints.Add(new ConstraintBeginLock());
				methodContext.Constraints.Add(new ConstraintExist(true,
					"003", ErrorMessageConstraint.GetNotExistMessage3(Info, beAuto)));
				methodContext.Constraints.Add(new ConstraintUpdate("004",
					ErrorMessageConstraint.GetUpdateMessage3(Info, beAuto)));
                //入力ロック：個別
                methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Erase));

				// On Error, result carries the failed check, and DeleteWrapper is not called.
				result = methodContext.CheckConstraints();
				if (result.Status == BusinessStatus.Error)
					return result;
			}

			// The delete maps no database exception, so any error from DeleteWrapper propagates
			// out of the method.
			DAFactory.Instance.CreateDAAuto()
				.DeleteWrapper(beAuto);

			methodContext.Unlock();

            if (checkConstraints)
            {
                // The log uses Code and Name from Source, the record loaded during the checks, not
                // from the argument, so it records what was actually deleted.
                var beAutoBefore = methodContext.Source as BEAuto;
                var bpContext = CallContextAccessor.GetBPContext();
                bpContext.SetOpLogSummary("@Code", beAutoBefore.Code);
                bpContext.SetOpLogSummary("@Name", beAutoBefore.Name);
            }

			// The returned BusinessResult carries no entity, only the status of the delete.
			return result;
		}

		#endregion

		#region 検索メソッドの宣言

		/// <summary>
		/// ビジネスエンティティに保持された条件情報を基にデータベースから [自動仕訳] を検索します。
		/// </summary>
		/// <param name="beCondition">[自動仕訳] 検索条件用ビジネスエンティティ</param>
		/// <returns>該当行の [自動仕訳] ビジネスエンティティ一覧</returns>
		[TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Find,
			ErrCode = ErrCode + "050" + ExpErrCode)]
		[TORMETO.BaseFramework.TransactionSupportAttribute(
			TORMETO.BaseFramework.TransactionMode.Required)]
		public BusinessEntityResult<List<BEAuto>> Find(BEAutoCondition beCondition)
		{
			//戻り値の作成
			BusinessEntityResult<List<BEAuto>> result = new BusinessEntityResult<List<BEAuto>>();

			//事前条件のチェック
			BCAutoMethodContext methodContext = new BCAutoMethodContext(result);
			// Only the condition is validated before the query. The rows found are then checked
			// against master locks.
			methodContext.Condition = beCondition;
			methodContext.MethodCode = MethodCode_Find;

			methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
			result = (BusinessEntityResult<List<BEAuto>>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
				return result;

			//データベースの検索
            var targetList = DAFactory.Instance.CreateDAAuto()
				.SelectWrapper(beCondition);

			//マスタ参照チェック
            if (methodContext.MasterLocks == null && !methodContext.RetrieveMasterLocks())
                return result;
            // If loading the master locks or the accounts for the found rows fails, the method
            // returns result with Target unset. Each load runs only when the context has not
            // cached it yet.
            if (methodContext.KmkDictionary == null && !methodContext.RetrieveKmk(targetList))
                return result;
            // CheckMasterLock runs over the whole found list before the list is placed in
            // result.Target.
            methodContext.CheckMasterLock(targetList);

			result.Target = targetList;
			return result;
		}

		#endregion

		#region 取得メソッドの宣言

		/// <summary>
		/// 指定されたコードと一致する [自動仕訳] をデータベースから取得します。
		/// </summary>
		/// <param name="id">検索対象行の [自動仕訳内部コード]</param>
		/// <param name="forUpdate">ロックフラグ、ロックをかける場合はTrue、ロックしない場合はFalse</param>
		/// <returns>該当行の [自動仕訳] ビジネスエンティティ</returns>
		[TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Get,
			ErrCode = ErrCode + "060" + ExpErrCode)]
		[TORMETO.BaseFramework.TransactionSupportAttribute(TORMETO.BaseFramework.TransactionMode.Required)]
		public BusinessEntityWithLockResult<BEAuto> Get(int id, bool forUpdate)
		{
			//戻り値の作成
			BusinessEntityWithLockResult<BEAuto> result =
				new BusinessEntityWithLockResult<BEAuto>();

			//事前条件のチェック
			BCAutoMethodContext methodContext = new BCAutoMethodContext(result);
			methodContext.TargetId = id;
			methodContext.MethodCode = MethodCode_Get;
			// With forUpdate, the lock constraint is registered before the existence check, so the
			// record is locked before it is read. Without it, the entity is read without a lock.
			if (forUpdate)
			{
				methodContext.Constraints.Add(new ConstraintBeginLock());
			}
			// Get passes false to ConstraintExist where the update paths pass true, and it uses
			// the message form without an entity, because only the id is known here.
			methodContext.Constraints.Add(new ConstraintExist(false, "003",
				ErrorMessageConstraint.GetNotExistMessage1(Info)));

			// On Error, for example when no row has this id, the result is returned with no Target
			// and no ExclusiveRecord.
			result = (BusinessEntityWithLockResult<BEAuto>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
				return result;

			//データベースの取得
			BEAuto targetEntity = (BEAuto)methodContext.Source;

            //マスタ参照チェック
            if (methodContext.MasterLocks == null && !methodContext.RetrieveMasterLocks())
                return result;
            // The master checks mirror Find for a single entity, using CheckMasterLockHelper.
            if (methodContext.KmkDictionary == null && !methodContext.RetrieveKmk(targetEntity))
                return result;
            methodContext.CheckMasterLockHelper(targetEntity);

			//正常終了
			result.Target = targetEntity;
			// ExclusiveRecord is copied from the context so the caller receives the lock
			// information along with the entity.
			result.ExclusiveRecord = methodContext.ExclusiveRecord;
			return result;
		}

		#endregion

		#region 件数取得メソッドの宣言

		/// <summary>
		/// ビジネスエンティティに保持された条件情報を基にデータベースから [自動仕訳] の該当行数を取得します。
		/// </summary>
		/// <param name="beCondition">[自動仕訳] 検索条件用ビジネスエンティティ</param>
		/// <returns>該当行数</returns>
		[TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Find,
			ErrCode = ErrCode + "070" + ExpErrCode)]
		[TORMETO.BaseFramework.TransactionSupportAttribute(
			TORMETO.BaseFramework.TransactionMode.Required)]
		public BusinessIntResult GetCount(BEAutoCondition beCondition)
		{
			//戻り値の作成
			BusinessIntResult result = new BusinessIntResult();

			//事前条件のチェック
			BCMethodContext methodContext = new BCAutoMethodContext(result);
			methodContext.Condition = beCondition;
			methodContext.MethodCode = MethodCode_GetCount;

			methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
			// GetCount validates the condition the same way as Find.
			result = (BusinessIntResult)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
				return result;

			//データベースの検索
            result.BusinessValue = DAFactory.Instance.CreateDAAuto().SelectCount(beCondition);

			return result;
		}

		#endregion

		#region 登録データ件数取得メソッドの宣言

		/// <summary>
		/// [自動仕訳] の登録データ件数を取得します。
		/// </summary>
		/// <returns>結果</returns>
		[TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Find,
			ErrCode = ErrCode + "071" + ExpErrCode)]
		[TORMETO.BaseFramework.TransactionSupportAttribute(TORMETO.BaseFramework.TransactionMode.Required)]
		public BusinessEntityResult<EntityDataCount> GetDataCount()
		{
            // No constraint is checked. The count entity from SelectDataCount is returned as is.
            var result = new BusinessEntityResult<EntityDataCount>
			{
                Target = DAFactory.Instance.CreateDAAuto().SelectDataCount()
			};
		    return result;
		}
		#endregion

		#region コード変更メソッドの宣言

		/// <summary>
		/// [自動仕訳] のコードを変更します。
		/// </summary>
		/// <param name="beAuto">[自動仕訳] ビジネスエンティティ</param>
		/// <returns>[自動仕訳] ビジネスエンティティ</returns>
		[TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.ChangeCode,
			ErrCode = ErrCode + "040" + ExpErrCode)]
        [TORMETO.BaseFramework.OperationLogEntry(
            OperationLogType.ChangeCode, "自動仕訳[@OldCode @Name]を[@Code]にコード変更")]
        [TORMETO.BaseFramework.TransactionSupportAttribute(
            TORMETO.BaseFramework.TransactionMode.Required)]
        public BusinessEntityResult<BEAuto> ChangeCode(BEAuto beAuto)
		{
			//戻り値の作成
            BusinessEntityResult<BEAuto> result = new BusinessEntityResult<BEAuto>();

			//事前条件のチェック
            BCAutoMethodContext methodContext = new BCAutoMethodContext(result);
			methodContext.Target = beAuto;
			methodContext.MethodCode = MethodCode_ChangeCode;

			// ChangeCode takes the lock and checks existence and update state, but it loads no
			// masters and runs no entry-line checks.
			methodContext.Constraints.Add(new ExceptionConstraintNotNull());
			methodContext.Constraints.Add(new ExceptionConstraintSpec());
			methodContext.Constraints.Add(new ConstraintBeginLock());
			methodContext.Constraints.Add(new ConstraintExist(true,
				"003", ErrorMessageConstraint.GetNotExistMessage3(Info, beAuto)));
			methodContext.Constraints.Add(new ConstraintUpdate("004",
				ErrorMessageConstraint.GetUpdateMessage3(Info, beAuto)));
			result = (BusinessEntityResult<BEAuto>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
				return result;

			try
			{
				int updateCount;
				// A clash with an existing code surfaces as UK_Auto_Code and becomes error 001.
				// Any other key violation is rethrown.
				result.Target = DAFactory.Instance.CreateDAAuto().ChangeCode(
					beAuto, out updateCount);
			}
			catch (DuplicateKeyConstraintException dex)
			{
                ConstraintUnique cu = null;
				switch (dex.Constraint)
				{
					// 同一[コード]チェック
					case DbConstraints.UK_Auto_Code:
                        cu = new ConstraintUnique("001",
                            ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beAuto));
                        break;
					default:
						throw;
				}
                return (BusinessEntityResult<BEAuto>)methodContext.
                    SetConstraintError(cu);
			}

			// The lock is released only after the code change has succeeded.
			methodContext.Unlock();

            // 操作ログ
            var bpContext = CallContextAccessor.GetBPContext();
            // @OldCode comes from Source, which was loaded before the change, while @Code and
            // @Name come from the argument. For example, changing A01 named Rent to B01 gives
            // 自動仕訳[A01 Rent]を[B01]にコード変更.
            bpContext.SetOpLogSummary("@OldCode", ((BEAuto)methodContext.Source).Code);
            bpContext.SetOpLogSummary("@Name",    beAuto.Name);
            bpContext.SetOpLogSummary("@Code",    beAuto.Code);

			return result;
		}
		#endregion

		#region 不使用マスタ参照メソッドの宣言

		/// <summary>
		/// 不使用マスタ参照の取得を行う
		/// </summary>
		/// <param name="entryItemType">種類</param>
		/// <param name="id">ID</param>
		/// <returns>存在フラグ</returns>
		[TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Find,
			ErrCode = ErrCode + "310" + ExpErrCode)]
		[TORMETO.BaseFramework.TransactionSupportAttribute(TORMETO.BaseFramework.TransactionMode.Required)]
		public BusinessIntResult GetContainMasterCount(EntryItemType entryItemType, int id)
		{
			// Returns the number from SelectContainMasterCount for the given item type and id,
			// with no constraint checks and no locking.
			int count = DAFactory.Instance.CreateDAAuto().SelectContainMasterCount(entryItemType, id);
		    var result = new BusinessIntResult {BusinessValue = count};
		    return result;
		}
		#endregion

		#region キャッシュ同期メソッドの宣言

		/// <summary>
		/// キャッシュ情報を更新のためSyncLogに同期ログを記録する
		/// </summary>
		/// <returns>影響を受けた行数</returns>
		[TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Modify,
			ErrCode = ErrCode + "120" + ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupportAttribute(TORMETO.BaseFramework.TransactionMode.NotSupported)]
		public BusinessIntResult SyncCache()
		{
            // Runs without a transaction (NotSupported) and returns the number from
            // DAAuto.SyncCache as BusinessValue.
            var result = new BusinessIntResult
                             {
                                 BusinessValue = DAFactory.Instance.CreateDAAuto().SyncCache()
                             };
		    return result;
		}

		#endregion

        /// <summary>
        /// ほかビジネスコンポーネントからの呼び出し用メソッドの定義です。
        /// </summary>
        /// <param name="beAutoList">統合処理で消費税更新時に使用する補助情報参照付き元データリスト</param>
        /// <param name="reUpdate">更新フラグ（trueの場合事前条件結果がない前提で業務処理を実施する）</param>
        /// <param name="beKmkList">データ削除で消される前の勘定科目</param>
        /// <param name="beHojoList">データ削除で消される前の補助</param>
        /// <param name="beBuList">データ削除で消される前の部門</param>
        /// <param name="updateTaxClass">更新するかどうかのフラグ</param>
        /// <param name="taxClassDict">変換に使用する古い税区分から新しい税区分への Dictionary.</param>
        /// <returns>登録結果</returns>
        [TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Modify,
			ErrCode = ErrCode + "951" + ExpErrCode)]
            [TORMETO.BaseFramework.TransactionSupportAttribute(TORMETO.BaseFramework.TransactionMode.Required)]
		BusinessEntityResult<List<BEAuto>> IBCAutoInternal.UpdateAnnual_Internal(
			List<BEAuto> beAutoList, bool reUpdate, List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEBu> beBuList, UpdateTaxClass updateTaxClass, Dictionary<int, BETaxClass> taxClassDict)
        {
            //戻り値の作成
            BusinessEntityResult<List<BEAuto>> result = new BusinessEntityResult<List<BEAuto>>();
            //事前条件のチェック
            BCAutoMethodContext methodContext = new BCAutoMethodContext(result);
            // A null or empty list ends the method at this point, and result is returned before
            // any lookup or insert.
            methodContext.Targets = beAutoList;
            methodContext.MethodCode = MethodCode_UpdateAnnual;
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEAuto>());
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

			List<BEAuto> insertAutoList = new List<BEAuto>();

			// reUpdate selects the path that keeps only the autos whose code is not already stored
			// and rewrites their master and tax ids. Otherwise every input auto is inserted
			// unchanged.
			if (reUpdate)
			{
                // 再更新時は前回入力分を削除するので、更新済みの「＄部門あり」「＄非会計」等はpca_update.sql用 ini で元々入力されたものとみなす。

				var bpContext = CallContextAccessor.GetBPContext();
				// The database collation is fetched so that codes are compared here the same way
				// the database compares them when the set of existing codes is built.
				var currentCollation = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(bpContext.DatabaseName).BusinessValue;

				// Find with a null condition is called on this instance to read the stored autos.
				// On failure, its error code minus the first eight characters is set again on this
				// context, and the inner result is kept.
				var resultFind = this.Find(null);
				if (resultFind.Status == BusinessStatus.Error)
				{
					methodContext.SetConstraintError(resultFind.ErrorCode.Substring(8), resultFind.ErrorMessage);
					result.InnerResult = resultFind;
					return result;
				}

				//　更新ログの為の 自動仕訳コード抽出を実施するためのHashSet
                // System.Collections.GenericのHashSetというクラスでは何かIEqualityComparer<string>型オブジェクトが必要。
				var targetAutos = new HashSet<string>(resultFind.Target.Select(target => target.Code), StringTool.CreateEqualityComparer(currentCollation));

				// HashSet.Add returns false for a code that is already present. FindAll therefore
				// keeps only autos whose code is new, and among duplicates within beAutoList only
				// the first. Example: with A01 and A02 stored and input A02, A03, A03, only the
				// first A03 is kept.
				var existAutoList = beAutoList.FindAll(updateAuto => targetAutos.Add(updateAuto.Code));
				if (existAutoList != null)
				{
					insertAutoList.AddRange(existAutoList);
				}

				// 差し替え対象の自動仕訳が存在する場合
				if (insertAutoList.Count > 0)
				{
					// 科目、補助、部門、内部コードは更新前の ini に実体を持っている（自動仕訳コンバーター参照）ため、実体のキーを参照するように更新する
					// （直近の再更新日と自動仕訳が登録された日付をチェックし、単更新モジュールを、一括更新に変えてもらうようにも考えたが、
					// メンテナンス性を考慮して実体の参照に切り替えるやり方を採用）。
					var kmkList = new Dictionary<int, BEKmk>();
					// Each master list is keyed by OrgId, which matches the id that the entries
					// currently hold, and maps it to the entity whose Id is the current key. OrgId
					// 0 or less is skipped, and a repeated OrgId makes Dictionary.Add throw.
					beKmkList.ForEach(target =>
					{
                        // 外部補助の場合はorgId=0 の場合もある（マスタ独自の内部コードを mas_orgId に持つため）。その場合はスキップ。
						if (target.OrgId <= 0) return;
						kmkList.Add(target.OrgId, target);
					});

					var hojoList = new Dictionary<int, BEHojo>();
					beHojoList.ForEach(target =>
					{
						if (target.OrgId <= 0) return;
						hojoList.Add(target.OrgId, target);
					});

					var buList = new Dictionary<int, BEBu>();
					beBuList.ForEach(target =>
					{
						if (target.OrgId <= 0) return;
						buList.Add(target.OrgId, target);
					});

					BEKmk kmk = null;
					BEHojo hojo = null;
					BEBu bu = null;
					// TryGetValue sets the shared kmk, hojo or bu variable to null on a miss, so a
					// value from an earlier lookup never carries over to the next entry.
					insertAutoList.ForEach(auto =>
					{
						auto.Id = 0; // 新しいコードを割り振って貰うため 0 クリア
						auto.AutoEntryList.ForEach(entry =>
						{
							entry.AutoId = 0; // 新しいコードを割り振って貰うため 0 クリア

							// A nonzero id is mapped from OrgId to the current Id, and an id with
							// no match becomes 0. Example: DrKmkId 15, with an account whose OrgId
							// is 15 and Id is 42, becomes 42, while 16 with no match becomes 0.
							// Zero stays zero.
							if (entry.DrKmkId != 0)
							{
								kmkList.TryGetValue(entry.DrKmkId, out kmk);
								entry.DrKmkId = kmk != null ? kmk.Id : 0;
							}

							if (entry.CrKmkId != 0)
							{
								kmkList.TryGetValue(entry.CrKmkId, out kmk);
								entry.CrKmkId = kmk != null ? kmk.Id : 0;
							}

							if (entry.DrHojoId != 0)
							{
								hojoList.TryGetValue(entry.DrHojoId, out hojo);
								entry.DrHojoId = hojo != null ? hojo.Id : 0;
							}

							if (entry.CrHojoId != 0)
							{
								hojoList.TryGetValue(entry.CrHojoId, out hojo);
								entry.CrHojoId = hojo != null ? hojo.Id : 0;
							}

							if (entry.DrBuId != 0)
							{
								buList.TryGetValue(entry.DrBuId, out bu);
								entry.DrBuId = bu != null ? bu.Id : 0;
							}

							if (entry.CrBuId != 0)
							{
								buList.TryGetValue(entry.CrBuId, out bu);
								entry.CrBuId = bu != null ? bu.Id : 0;
							}

							// Tax class ids are converted only on the two tax-rate update paths
							// and only when nonzero. The 5-to-8 and 8-to-10 branches differ only
							// in the TaxClassTool method they call with taxClassDict.
							if (updateTaxClass == UpdateTaxClass.TaxRateFrom5To8)
							{
								// 借方が入力済の場合は変換する
								if (entry.DrTaxClassId != 0)
								{
									entry.DrTaxClassId = TaxClassTool.Get8PercentTaxClassId(taxClassDict, entry.DrTaxClassId);
								}
								// 貸方が入力済の場合は変換する
								if (entry.CrTaxClassId != 0)
								{
									entry.CrTaxClassId = TaxClassTool.Get8PercentTaxClassId(taxClassDict, entry.CrTaxClassId);
								}
							}
							else if (updateTaxClass == UpdateTaxClass.TaxRateFrom8To10)
							{
                                entry.DrTaxClassId = entry.DrTaxClassId == 0 ? 0 : TaxClassTool.Get10PercentTaxClassId(taxClassDict, entry.DrTaxClassId);
                                entry.CrTaxClassId = entry.CrTaxClassId == 0 ? 0 : TaxClassTool.Get10PercentTaxClassId(taxClassDict, entry.CrTaxClassId);
							}
						});
					});
				}
			}
			else
			{
				insertAutoList.AddRange(beAutoList);
			}

			// Both paths end in BatchCreate on this instance, so the whole batch is validated and
			// inserted in one call under BatchCreate's constraints and key mapping.
			var createResult = this.BatchCreate(insertAutoList);

			if (createResult.Status == BusinessStatus.Error)
			{
				// As with Find, the eight-character method-code prefix is dropped from the inner
				// code before it is set on this context, and the inner result is attached for the
				// caller.
				methodContext.SetConstraintError(createResult.ErrorCode.Substring(8), createResult.ErrorMessage);
				result.InnerResult = createResult;
				return result;
			}

            // On success, the result carries the stored list returned by BatchCreate.
            result.Target = createResult.Target;
            return result;
        }

		/// <summary>
		/// ほかビジネスコンポーネントからの呼び出し用メソッドの定義です。
		/// </summary>
		/// <returns>実行結果</returns>
		[TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Erase,
			ErrCode = ErrCode + "701" + ExpErrCode)]
		[TORMETO.BaseFramework.TransactionSupportAttribute(
			TORMETO.BaseFramework.TransactionMode.Required)]
		AccBusinessResult IBCAutoInternal.BatchErase_Internal()
		{
			var result = new AccBusinessResult();
			BCAutoMethodContext methodContext = new BCAutoMethodContext(result);
			methodContext.MethodCode = MethodCode_BatchErase;

			// ConstraintBeginAllLocks takes the locks for the whole data set. On failure, the user
			// holding a lock is copied into ExclusiveLockUser so the caller can report it.
			methodContext.Constraints.Add(new ConstraintBeginAllLocks());
			result = (AccBusinessResult)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
				return result;
			}

			// Every auto is deleted in one BatchDelete call. No per-entity checks run, because the
			// all-locks constraint is the only one registered.
			DAAuto da = DAFactory.Instance.CreateDAAuto();

			//　一括で削除
			da.BatchDelete();

			// The locks are released after the bulk delete.
			methodContext.Unlock();

			return result;
		}

		/// <summary>
		/// ほかビジネスコンポーネントからの呼び出し用メソッドの定義です。
		/// </summary>
		/// <returns>実行結果</returns>
		[TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Modify,
			ErrCode = ErrCode + "659" + ExpErrCode)]
		[TORMETO.BaseFramework.TransactionSupportAttribute(
			TORMETO.BaseFramework.TransactionMode.Required)]
		AccBusinessResult IBCAutoInternal.Update5PercentTaxClass_Internal()
		{
			var result = new AccBusinessResult();
			BCAutoMethodContext methodContext = new BCAutoMethodContext(result);
			methodContext.MethodCode = MethodCode_Update5PercentTaxClass;

			// The 5 percent update takes the same all-locks constraint as BatchErase and reports
			// the lock holder the same way on failure.
			methodContext.Constraints.Add(new ConstraintBeginAllLocks());
			result = (AccBusinessResult)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
				return result;
			}

			// SyncLogにログを記録する前にパフォーマンス改善のためAll更新をしないといけない
			try
			{
				DAFactory.Instance.CreateDAAuto().Update5PercentTaxClass();
			}
			catch
			{
				// Any exception from the tax update releases the locks before it is rethrown, so a
				// failed update does not keep the data set locked.
				methodContext.Unlock();
				throw;
			}

			// 全レコード更新
			DAFactory.Instance.CreateDAAuto().WriteSyncLog_AllRecordUpdate();

			// After the tax update and the sync log for all records, the locks taken at the start
			// are released.
			methodContext.Unlock();

			return result;
		}

        /// <summary>
        /// ほかビジネスコンポーネントからの呼び出し用メソッドの定義です。
        /// </summary>
        /// <returns>実行結果</returns>
        [TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Modify,
				ErrCode = ErrCode + "676" + ExpErrCode)]
		[TORMETO.BaseFramework.TransactionSupportAttribute(
				TORMETO.BaseFramework.TransactionMode.Required)]
		AccBusinessResult IBCAutoInternal.Update8PercentTaxClass_Internal()
		{
            // The whole 8 percent conversion is handed to
            // Update8PercentTaxClassInternalMethodContext with this method's code, and its Execute
            // result is returned unchanged.
            var context = new Master.Auto.Update8PercentTaxClassInternalMethodContext(MethodCode_Update8PercentTaxClass);
            var result = context.Execute();
            return result;
        }

        /// <summary>
        /// ほかビジネスコンポーネントからの呼び出し用メソッドの定義です。
        /// </summary>
        /// <returns>実行結果</returns>
        [TORMETO.BaseFramework.MethodExceptionAttribute(TORMETO.BaseFramework.ExceptionVerbType.Create,
			ErrCode = ErrCode + "703" + ExpErrCode)]
		[TORMETO.BaseFramework.TransactionSupportAttribute(
			TORMETO.BaseFramework.TransactionMode.Required)]
		BusinessResult IBCAutoInternal.InitializeData_Internal(int dataPattern)
		{
			var result = new BusinessResult();
			// BCAutoInitializeDataContext creates the initial data for the given dataPattern, and
			// its result replaces the empty one built above.
			var bcInitializeData = new BCAutoInitializeDataContext(result, MethodCode_Initialize);
            result = bcInitializeData.InitializeData(dataPattern);
			return result;
		}

		/// <summary>
		/// 不正な補助の使用チェックを行う制約クラスです。
		/// </summary>
		internal sealed class ConstraintExistHojoCombinationAuto : IBusinessConstraint
		{
			/// <summary>検証時のエラーコードを表します。</summary>
			private const string ErrorCode = "007";

			/// <summary>
			/// 不存在の補助科目を参照している場合、制約エラーを設定して終了します。
			/// </summary>
			/// <param name="methodContext">ビジネスコンポーネントのメソッドコンテキスト。</param>
			public void Check(BCMethodContext methodContext)
			{
				// The cast needs a BCAutoMethodContext for RetrieveHojo and HojoDictionary. A
				// target that is not a BEAuto passes without any check.
				BCAutoMethodContext context = methodContext as BCAutoMethodContext;
				BEAuto beAuto = context.Target as BEAuto;
                if (beAuto == null)
                    return;

                // If the sub-accounts cannot be loaded, the check returns without setting an error
                // of its own.
                if (!context.RetrieveHojo(beAuto))
                    return;

				// An entry fails when a nonzero debit or credit sub-account id is not paired in
				// HojoDictionary with the account id on the same side. A zero sub-account id is
				// not checked. Example: DrHojoId 7 with DrKmkId 3 passes only if the pair (7, 3)
				// is present.
				if (beAuto.AutoEntryList.Find(delegate(BEAutoEntry entry) {
                    bool mixFind = true;
					if (entry.DrHojoId != 0) 
					{
						mixFind = context.HojoDictionary.Contains(new KeyValuePair<int, int>(entry.DrHojoId, entry.DrKmkId));
					}
					if (!mixFind)
					{
						// A failing debit side ends the entry's check at once, so the credit side
						// is checked only when the debit side passes.
						return true;
					}
					if (entry.CrHojoId != 0) 
					{
						mixFind = context.HojoDictionary.Contains(new KeyValuePair<int, int>(entry.CrHojoId, entry.CrKmkId));
					}
					if (!mixFind)
					{
						return true;
					}
					return false;
				} ) != null) {
					string mes = ErrorMessageConstraint.GetNotExistRefMasterMessage3(
                        Info, beAuto, "補助科目");
					// Unlike the Exception* constraints, this one records code 007 through
					// SetConstraintError instead of throwing, and the message names the whole auto
					// rather than the failing line.
					methodContext.SetConstraintError(ErrorCode, mes);
					return;
				}
			}
		}

		#region Internal Constraint Classes

        /// <summary>
        /// 自動仕訳の存在チェックを行う制約クラスです。
        /// </summary>
        internal sealed class ExceptionConstraintNoAutoEntry : IBusinessConstraint
        {
            /// <summary>検証時のエラーメッセージを表します。</summary>
            private const string ErrorMessage =
                ("自動仕訳 '{0} {1}' に自動仕訳内容を指定してください。");

            /// <summary>
            /// 内容が存在しない場合、例外を投げて終了します。
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BEAuto beAuto = methodContext.Target as BEAuto;
                if (beAuto == null)
                    return;
                // An auto with no entry lines at all is rejected with a warning-level
                // TormetoBCException that names its code and name.
                if (beAuto.AutoEntryList.Count == 0)
                {
                    throw new TormetoBCException(
                        string.Format(ErrorMessage, beAuto.Code, beAuto.Name),
						System.Diagnostics.EventLogEntryType.Warning);
                }
            }
        }


        /// <summary>
        /// 自動仕訳の数が指定以上でないかのチェックを行う制約クラスです。
        /// </summary>
        internal sealed class ExceptionConstraintTooAutoEntry : IBusinessConstraint
        {
            /// <summary>検証時のエラーメッセージを表します。</summary>
            private const string ErrorMessage =
                ("自動仕訳 '{0} {1}' の自動仕訳内容が999件を超えているため、登録できません。");

            /// <summary>
            /// 内容が999件を超える場合、例外を投げて終了します。
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BEAuto beAuto = methodContext.Target as BEAuto;
                if (beAuto == null)
                    return;
                // The limit is inclusive: 999 lines pass, and 1000 fail.
                if (beAuto.AutoEntryList.Count > 999)
                {
                    throw new TormetoBCException(
                        string.Format(ErrorMessage, beAuto.Code, beAuto.Name),
						System.Diagnostics.EventLogEntryType.Warning);
                }
            }
        }


        /// <summary>
        /// 自動仕訳の科目が空のチェックを行う制約クラスです。
        /// </summary>
        internal sealed class ExceptionConstraintNoAutoEntryLine : IBusinessConstraint
        {
            /// <summary>検証時のエラーメッセージを表します。</summary>
            private const string ErrorMessage =
                ("自動仕訳 '{0} {1}' の{2}行目に [勘定科目] を指定してください。");

            /// <summary>
            /// 科目が存在しない場合、例外を投げて終了します。
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BEAuto beAuto = methodContext.Target as BEAuto;
                if (beAuto == null)
                    return;
                // A line fails in three cases: neither side has an account; the debit side has a
                // sub-account or department but no account; or the credit side has the same gap.
                // Example: DrKmkId 0, CrKmkId 5, DrBuId 3 fails on the second case, while DrKmkId
                // 0, CrKmkId 5 with nothing else on the debit side passes.
                BEAutoEntry invalidEntry = beAuto.AutoEntryList.Find(delegate(BEAutoEntry autoEntry)
                            {
                                if ((autoEntry.DrKmkId == 0) && (autoEntry.CrKmkId == 0))
                                {
                                    return true;
                                }
                                else if ((autoEntry.DrKmkId == 0) && ((autoEntry.DrHojoId != 0) || (autoEntry.DrBuId != 0)))
                                {
                                    return true;
                                }
                                else if ((autoEntry.CrKmkId == 0) && ((autoEntry.CrHojoId != 0) || (autoEntry.CrBuId != 0)))
                                {
                                    return true;
                                }
                                return false;
                            });
                if (invalidEntry != null)
                {
                    var builder = new StringBuilder();
                    // Only the first invalid line is reported, by its LineNumber, which is set by
                    // SetEntryLineNumber before the constraints run.
                    builder.AppendFormat(ErrorMessage, beAuto.Code, beAuto.Name, invalidEntry.LineNumber);

                    throw new TormetoBCException(
                        builder.ToString(),
                        System.Diagnostics.EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 受取用自動仕訳の明細行にNullが含まれないチェックを行います
        /// </summary>
        internal sealed class ExceptionConstraintNotNullAutoEntry : IBusinessConstraint
        {
            /// <summary>
            /// 明細行にNullが存在する場合は、例外を投げます。
            /// </summary>
            /// <param name="methodContext">ビジネスコンポーネントのメソッドコンテキスト。</param>
            public void Check(BCMethodContext methodContext)
            {
                BEAuto entity = methodContext.Target as BEAuto;
                if (entity == null)
                    return;

                // A null line would fail the later checks that read entry fields. This constraint
                // is registered ahead of them in each constraint list in this class.
                if (entity.AutoEntryList.Find(delegate(BEAutoEntry entry) {
                    return (entry == null);
                }) != null)
                {
                    throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("自動仕訳内容"));
                }
            }
        }

        /// <summary>
        /// 自動仕訳内容の属性チェックを行う制約クラスです。
        /// </summary>
        internal sealed class ExceptionConstraintConditionSpecAutoEntry : IBusinessConstraint
        {
            /// <summary>
            /// 自動仕訳内容の属性が違反している場合は、例外を投げます。
            /// </summary>
            /// <param name="methodContext">ビジネスコンポーネントのメソッドコンテキスト。</param>
            public void Check(BCMethodContext methodContext)
            {
                BEAuto preBeAuto = methodContext.Target as BEAuto;
                if (preBeAuto == null)
                    return;
                // Lines are validated in order, and the first failing line ends the check, with
                // its GetInvalidMessage appended on a new line after the general message.
                foreach (BEAutoEntry entry in preBeAuto.AutoEntryList)
                {
                    if (!entry.Validate())
                    {
                        throw new TormetoBCException(ErrorMessageException.GetSpecMessage("自動仕訳内容") +
                            Environment.NewLine + entry.GetInvalidMessage());
                    }
                }
            }
        }

        #endregion

		#region DB Constraint Name Definitions

		/// <summary>
		/// These names are compared with the Constraint property of the caught database exceptions.
		/// They must match the names defined in the database for the mapping switches to apply;
		/// otherwise the exception is rethrown.
		/// </summary>
		internal static class DbConstraints
		{
            public const string PK_Auto = "PK_Auto";
			public const string UK_Auto_Code = "UK_Auto_Code";

            #region Insert時の制約名

            //UK_AutoEntry_AutoId_LineNumber
		    public const string UK_AutoEntry_AutoId_LineNumber = "UK_AutoEntry_AutoId_LineNumber";
            //FK_AutoEntry_DrBuId
            public const string FK_AutoEntry_DrBuId = "FK_AutoEntry_DrBuId";
		    // FK_AutoEntry_DrKmkId
            public const string FK_AutoEntry_DrKmkId = "FK_AutoEntry_DrKmkId";
            // FK_AutoEntry_DrHojoId
            public const string FK_AutoEntry_DrHojoId = "FK_AutoEntry_DrHojoId";
            // FK_AutoEntry_DrTaxClassId
            public const string FK_AutoEntry_DrTaxClassId = "FK_AutoEntry_DrTaxClassId";
            //FK_AutoEntry_CrBuId
            public const string FK_AutoEntry_CrBuId = "FK_AutoEntry_CrBuId";
            // FK_AutoEntry_CrKmkId
            public const string FK_AutoEntry_CrKmkId = "FK_AutoEntry_CrKmkId";
            // FK_AutoEntry_CrHojoId
            public const string FK_AutoEntry_CrHojoId = "FK_AutoEntry_CrHojoId";
            // FK_AutoEntry_CrTaxClassId
            public const string FK_AutoEntry_CrTaxClassId = "FK_AutoEntry_CrTaxClassId";

            #endregion
		}

		#endregion
	}
    #endregion
}
