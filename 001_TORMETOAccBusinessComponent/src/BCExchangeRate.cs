/*
 * Manages exchange-rate master records: it creates, modifies, erases, changes the code of, finds,
 * gets and counts them, syncs the data-access cache, and builds the copied rate set for the annual
 * year-end update. Most public operations build a BCExchangeRateMethodContext around a fresh
 * result object, register constraints, run CheckConstraints and return early when the status is
 * Error; GetContainMasterCount, SyncCache and ModifyEntry_Internal skip this and call the
 * data-access layer directly. Otherwise the data-access object from DAFactory does the work, and
 * named duplicate-key or reference database errors become constraint errors while any other name
 * is rethrown. Create and Modify hand the write to a Core method, then record per-entry
 * before/after rates in the operation log through ExchangeRateLogManager. Flows that register
 * ConstraintBeginLock (Modify, Erase, ChangeCode) call Unlock only after their write completes
 * without a caught constraint error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 為替レートビジネスコンポーネント
    /// </summary>
    [SessionContext(SessionMode.Required)]
    [OperationLogContext]
    [LoggingContext]
    [ExceptionContext("為替レート", "BCEXR", ServerLayerType.BusinessComponent)]
    public class BCExchangeRate : ContextBoundObject, IBCExchangeRateInternal, IBCExchangeRate
    {
        #region 定数

        /// <summary>
        /// Subject name passed to the ErrorMessageConstraint helpers, so every unique, missing and
        /// reference error message names this master.
        /// </summary>
        internal const string Info = "為替レート";

        internal const string ErrCode = "BCEXR";

        /// <summary>
        /// Suffix appended to each method code to build the MethodExceptionAttribute error code;
        /// for example "BCEXR010" + "900" gives "BCEXR010900" for Create.
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// ログの詳細に使用する文字列フォーマットです。
        /// Arg0:開始日
        /// Arg1:終了日
        /// Arg2:為替レート名
        /// </summary>
        private const string OpLogDetailFormatDate = "{0}～{1} {2}";

        /// <summary>
        /// ログの詳細に使用する文字列フォーマットです。
        /// Arg0:XX月度
        /// Arg1:為替レート名
        /// </summary>
        private const string OpLogDetailFormatMonth = "{0}月度 {1}";

        #endregion

        #region メソッドコード

        /// <summary>
        /// Method codes are assigned to methodContext.MethodCode before the checks run and are also
        /// combined with ExpErrCode in the exception attributes.
        /// </summary>
        private const string MethodCode_Create = "BCEXR010";
        private const string MethodCode_Modify = "BCEXR020";
        private const string MethodCode_Erase = "BCEXR030";
        private const string MethodCode_ChangeCode = "BCEXR040";
        private const string MethodCode_Find = "BCEXR050";
        private const string MethodCode_FindHeader = "BCEXR054";
        private const string MethodCode_Get = "BCEXR060";
        private const string MethodCode_GetCount = "BCEXR070";
        private const string MethodCode_GetContainMasterCount = "BCEXR310";
        private const string MethodCode_SyncCache = "BCEXR120";
        private const string MethodCode_ModifyEntry_Internal = "BCEXR510";
        private const string MethodCode_UpdateAnnual = "BCEXR951";

        #endregion

        #region Create

        /// <summary>
        /// 作成処理
        /// </summary>
        /// <param name="beExchangeRate">為替レートビジネスエンティティ</param>
        /// <returns>戻り値（処理結果と登録の際に採番した新規コードを格納）</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Create, "為替レート[@Code @Name]を作成")]
        public BusinessEntityResult<BEExchangeRate> Create(BEExchangeRate beExchangeRate)
        {
            // The method context wraps this result, so CheckConstraints and SetConstraintError
            // hand back the same object with its status set.
            BusinessEntityResult<BEExchangeRate> result = new BusinessEntityResult<BEExchangeRate>();
            BCExchangeRateMethodContext methodContext = new BCExchangeRateMethodContext(result);

            // These constraints do not run here; CreateCore evaluates them through
            // CheckConstraints after setting Target and MethodCode, which the checks read.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintExchangeRateCodeLength());
            methodContext.Constraints.Add(new ExceptionConstraintExchangeRateCodeNumberCodeLength());
            // The word passed in is inserted into the error message raised when a yearly rate
            // holds previous-period entries but no previous-period fiscal term exists.
            methodContext.Constraints.Add(new ExceptionConstraintRefPastCompTermBefore1Year("作成"));
            // Rejects entry lists whose periods overlap for the same foreign currency; see
            // ExceptionConstraintDuplicateExchangeRateRange below for how overlap is decided.
            methodContext.Constraints.Add(new ExceptionConstraintDuplicateExchangeRateRange());

            // Same context object is passed in, so the month ranges and previous-period term it
            // loads stay available for the logging below.
            result = this.CreateCore(beExchangeRate, methodContext);

            // On a validation or database constraint error no operation log detail is written.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Currencies supply the name and decimal places that CreateLogCore needs for each
            // detail line.
            methodContext.RetrieveForeignCurrency();
            methodContext.RetrieveMonthRange();
            List<BEPastMonthRange> pastMonthRangeList = new List<BEPastMonthRange>();
            // Previous-period month ranges are only needed for a yearly rate with at least one
            // previous-period entry; without them the log manager would throw when it meets such
            // an entry.
            if (beExchangeRate.Unit == ExchangeRateUnit.YearlyExchangeRate)
            {
                if (beExchangeRate.ExchangeRateEntryList.Exists(entry => entry.PreviousPeriodRate))
                {
                    methodContext.RetrievePastCompTermBefore1Year();
                    pastMonthRangeList.AddRange(methodContext.PastCompTermBefore1Year.PastMonthRangeList);
                }
            }

            BPContext op = CallContextAccessor.GetBPContext();
            // Fills the @Code and @Name placeholders of the OperationLogEntry text declared on
            // this method.
            op.SetOpLogSummary("@Code", beExchangeRate.Code);
            op.SetOpLogSummary("@Name", beExchangeRate.Name);
            // A new record has no before-state, so only after-rates are added and every before
            // column is written as an empty string.
            ExchangeRateLogManager exLogMgr = new ExchangeRateLogManager(methodContext.MonthRangeList, pastMonthRangeList);
            exLogMgr.AddAfterLog(beExchangeRate.ExchangeRateEntryList, beExchangeRate.Unit);
            exLogMgr.CreateLog(op, methodContext.ForeignCurrencyList, beExchangeRate.Unit);

            return result;
        }

        /// <summary>
        /// 作成処理
        /// </summary>
        /// <param name="beExchangeRate">為替レートビジネスエンティティ</param>
        /// <param name="methodContext">メソッドコンテキスト</param>
        /// <returns>戻り値（処理結果と登録の際に採番した新規コードを格納）</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        private BusinessEntityResult<BEExchangeRate> CreateCore(BEExchangeRate beExchangeRate, BCExchangeRateMethodContext methodContext)
        {
            // Target and MethodCode must be set before CheckConstraints, because the constraint
            // classes read the entity from context.Target.
            methodContext.Target = beExchangeRate;
            methodContext.MethodCode = BCExchangeRate.MethodCode_Create;

            BusinessEntityResult<BEExchangeRate> result
                = (BusinessEntityResult<BEExchangeRate>)methodContext.CheckConstraints();

            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Pruned before sorting and inserting, so the stored list and the logged list are the
            // same one after this cleanup.
            beExchangeRate.RemoveRateZeroEntry();

            // The sort needs the current month ranges, plus the previous-period ranges when a
            // yearly rate contains previous-period entries.
            methodContext.RetrieveMonthRange();
            List<BEPastMonthRange> pastMonthRangeList = new List<BEPastMonthRange>();
            if (beExchangeRate.Unit == ExchangeRateUnit.YearlyExchangeRate)
            {
                if (beExchangeRate.ExchangeRateEntryList.Exists(entry => entry.PreviousPeriodRate))
                {
                    methodContext.RetrievePastCompTermBefore1Year();
                    pastMonthRangeList.AddRange(methodContext.PastCompTermBefore1Year.PastMonthRangeList);
                }
            }

            // Orders the entries against the month ranges before the insert.
            beExchangeRate.SortExchangeRateEntry(methodContext.MonthRangeList, pastMonthRangeList);

            try
            {
                // The inserted entity returned by the data-access layer becomes the result target.
                result.Target = DAFactory.Instance.CreateDAExchangeRate().InsertWrapper(beExchangeRate);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintError = null;

                // Only the exchange-rate code unique key becomes a constraint error ("001"); any
                // other constraint name is rethrown with "throw;", keeping the original stack
                // trace.
                switch (ex.Constraint)
                {
                    case BCExchangeRate.DbConstraints.UK_ExchangeRate_Code:
                        {
                            constraintError = new ConstraintUnique("001"
                                , ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beExchangeRate));

                            break;
                        }
                    default:
                        {
                            throw;
                        }
                }

                // SetConstraintError marks the wrapped result as Error and returns it, so the
                // caller sees a business error rather than an exception.
                return (BusinessEntityResult<BEExchangeRate>)methodContext.SetConstraintError(constraintError);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintError = null;

                switch (ex.Constraint)
                {
                    // An entry pointing to a foreign currency that does not exist becomes error
                    // "007".
                    case BCExchangeRate.DbConstraints.FK_ExchangeRateEntry_ForeignCurrencyId:
                        {
                            constraintError = new ConstraintReferenceTo("007"
                                , ErrorMessageConstraint.GetNotExistRefMasterMessage3(BCExchangeRate.Info, beExchangeRate, "外貨"));

                            break;
                        }
                    default:
                        {
                            throw;
                        }
                }

                return (BusinessEntityResult<BEExchangeRate>)methodContext.SetConstraintError(constraintError);
            }

            return result;
        }

        #endregion

        #region Modify

        /// <summary>
        /// 修正処理
        /// </summary>
        /// <param name="beExchangeRate">為替レートビジネスエンティティ</param>
        /// <returns>戻り値（処理結果）</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Modify, "為替レート[@Code @Name]を修正")]
        public BusinessEntityResult<BEExchangeRate> Modify(BEExchangeRate beExchangeRate)
        {
            // Result and context are created here, and ModifyCore replaces the result with
            // whatever its checks return.
            BusinessEntityResult<BEExchangeRate> result = new BusinessEntityResult<BEExchangeRate>();
            BCExchangeRateMethodContext methodContext = new BCExchangeRateMethodContext(result);

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // Takes the record lock; the matching Unlock is in ModifyCore after a successful
            // update.
            methodContext.Constraints.Add(new ConstraintBeginLock());
            // The "003" check reports a record that no longer exists and the "004" check reports a
            // failed update check, each with the entity's own message.
            methodContext.Constraints.Add(new ConstraintExist(true, "003"
                , ErrorMessageConstraint.GetNotExistMessage3(Info, beExchangeRate)));
            methodContext.Constraints.Add(new ConstraintUpdate("004"
                , ErrorMessageConstraint.GetUpdateMessage3(Info, beExchangeRate)));
            methodContext.Constraints.Add(new ExceptionConstraintCode());
            // The word passed in is inserted into the missing previous-period term message, as in
            // Create.
            methodContext.Constraints.Add(new ExceptionConstraintRefPastCompTermBefore1Year("修正"));
            methodContext.Constraints.Add(new ExceptionConstraintDuplicateExchangeRateRange());

            result = this.ModifyCore(beExchangeRate, methodContext);
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            methodContext.RetrieveForeignCurrency();
            methodContext.RetrieveMonthRange();
            List<BEPastMonthRange> pastMonthRangeList = new List<BEPastMonthRange>();
            // methodContext.Source holds the stored record as it was before this update and is
            // read here after the checks have passed.
            BEExchangeRate sourceRate = (BEExchangeRate)methodContext.Source;
            if (beExchangeRate.Unit == ExchangeRateUnit.YearlyExchangeRate)
            {
                // Previous-period ranges are also loaded when the stored record had
                // previous-period entries under the same yearly unit, because those entries go
                // into the before-log; for example, removing every previous-period entry still
                // needs their ranges to log the old rates.
                if (beExchangeRate.ExchangeRateEntryList.Exists(entry => entry.PreviousPeriodRate)
                    || (sourceRate.Unit == beExchangeRate.Unit
                        && sourceRate.ExchangeRateEntryList.Exists(entry => entry.PreviousPeriodRate)))
                {
                    methodContext.RetrievePastCompTermBefore1Year();
                    pastMonthRangeList.AddRange(methodContext.PastCompTermBefore1Year.PastMonthRangeList);
                }
            }

            //ログ設定
            BPContext op = CallContextAccessor.GetBPContext();
            // Fills the @Code and @Name placeholders of this method's OperationLogEntry text with
            // the new values.
            op.SetOpLogSummary("@Code", beExchangeRate.Code);
            op.SetOpLogSummary("@Name", beExchangeRate.Name);
            BEExchangeRate source = (BEExchangeRate)methodContext.Source;

            //ヘッダログ
            op.CurrentOpLog.AddDetailValue("為替レート名", source.Name, beExchangeRate.Name);
            // Each header line passes the stored value as the old value and the incoming value as
            // the new one.
            op.CurrentOpLog.AddDetailValue("為替レート正式名", source.FormalName, beExchangeRate.FormalName);
            op.CurrentOpLog.AddDetailValue("入力単位", source.Unit, beExchangeRate.Unit);

            // Builds lookups keyed by month from both range lists; a month appearing twice in one
            // list would make the dictionary Add throw.
            ExchangeRateLogManager exLogMgr = new ExchangeRateLogManager(methodContext.MonthRangeList, pastMonthRangeList);

            if (beExchangeRate.Unit != source.Unit)
            {
                //入力単位変更時は、元データは全て削除するので更新後データだけでよい。
                exLogMgr.AddAfterLog(beExchangeRate.ExchangeRateEntryList, beExchangeRate.Unit);
            }
            else
            {
                // Sorted with the same ranges as the new entries so before and after entries line
                // up the same way.
                source.SortExchangeRateEntry(methodContext.MonthRangeList, pastMonthRangeList);
                // Before-log and after-log entries that match on ids, dates, flag and month are
                // merged into one detail line holding both rates.
                exLogMgr.AddBeforeLog(source.ExchangeRateEntryList, beExchangeRate.Unit);
                exLogMgr.AddAfterLog(beExchangeRate.ExchangeRateEntryList, beExchangeRate.Unit);
            }

            // Writes one detail line per merged entry, in the order defined by
            // ExchangeRateLog.CompareTo.
            exLogMgr.CreateLog(op, methodContext.ForeignCurrencyList, beExchangeRate.Unit);

            return result;
        }

        /// <summary>
        /// 修正処理
        /// </summary>
        /// <param name="beExchangeRate">為替レートビジネスエンティティ</param>
        /// <param name="methodContext">メソッドコンテキスト</param>
        /// <returns>戻り値（処理結果）</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        private BusinessEntityResult<BEExchangeRate> ModifyCore(BEExchangeRate beExchangeRate, BCExchangeRateMethodContext methodContext)
        {
            // Sets the entity and method code that the constraints read, as in CreateCore.
            methodContext.Target = beExchangeRate;
            methodContext.MethodCode = BCExchangeRate.MethodCode_Modify;

            BusinessEntityResult<BEExchangeRate> result
                = (BusinessEntityResult<BEExchangeRate>)methodContext.CheckConstraints();

            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Same pruning, month-range load and sort as CreateCore, so an updated record is
            // stored in the same shape as a created one.
            beExchangeRate.RemoveRateZeroEntry();

            methodContext.RetrieveMonthRange();
            List<BEPastMonthRange> pastMonthRangeList = new List<BEPastMonthRange>();
            if (beExchangeRate.Unit == ExchangeRateUnit.YearlyExchangeRate)
            {
                if (beExchangeRate.ExchangeRateEntryList.Exists(entry => entry.PreviousPeriodRate))
                {
                    methodContext.RetrievePastCompTermBefore1Year();
                    pastMonthRangeList.AddRange(methodContext.PastCompTermBefore1Year.PastMonthRangeList);
                }
            }

            beExchangeRate.SortExchangeRateEntry(methodContext.MonthRangeList, pastMonthRangeList);

            try
            {
                int updCount = 0;
                // UpdateWrapper returns the stored entity, which becomes the result target.
                result.Target = DAFactory.Instance.CreateDAExchangeRate().UpdateWrapper(beExchangeRate, ref updCount);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintError = null;

                switch (ex.Constraint)
                {
                    // As in CreateCore, a missing referenced foreign currency becomes error "007"
                    // and other constraint names are rethrown.
                    case BCExchangeRate.DbConstraints.FK_ExchangeRateEntry_ForeignCurrencyId:
                        {
                            constraintError = new ConstraintReferenceTo("007"
                                , ErrorMessageConstraint.GetNotExistRefMasterMessage3(BCExchangeRate.Info, beExchangeRate, "外貨"));

                            break;
                        }
                    default:
                        {
                            throw;
                        }
                }

                return (BusinessEntityResult<BEExchangeRate>)methodContext.SetConstraintError(constraintError);
            }

            // Reached only when the update raised no caught constraint error; the early returns
            // above leave this call out.
            methodContext.Unlock();

            return result;
        }

        #endregion

        #region Erase

        /// <summary>
        /// 削除処理
        /// </summary>
        /// <param name="beExchangeRate">為替レートビジネスエンティティ</param>
        /// <returns>戻り値（処理結果）</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Erase, "為替レート[@Code @Name]を削除")]
        public BusinessResult Erase(BEExchangeRate beExchangeRate)
        {
            // Erase returns a plain BusinessResult because there is no entity to hand back.
            BusinessResult result = new BusinessResult();
            BCExchangeRateMethodContext methodContext = new BCExchangeRateMethodContext(result);

            // Here Target is set before the constraints are registered, because there is no
            // separate Core method to do it.
            methodContext.Target = beExchangeRate;
            methodContext.MethodCode = BCExchangeRate.MethodCode_Erase;

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003"
                , ErrorMessageConstraint.GetNotExistMessage3(Info, beExchangeRate)));
            methodContext.Constraints.Add(new ConstraintUpdate("004"
                , ErrorMessageConstraint.GetUpdateMessage3(Info, beExchangeRate)));

            result = methodContext.CheckConstraints();

            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Captured before the delete so the log summary and the reference error message use
            // the stored code and name.
            BEExchangeRate sourceEntity = (BEExchangeRate)methodContext.Source;
            try
            {
                DAFactory.Instance.CreateDAExchangeRate().DeleteWrapper(beExchangeRate);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceBy constraintError = null;

                switch (ex.Constraint)
                {
                    // This constraint name is matched as a literal rather than through
                    // DbConstraints; it maps a rate still referenced by journal data to error
                    // "005", and other names are rethrown.
                    case "FK_JournalDataFCInfo_ExchangeRateId":
                        {
                            constraintError = new ConstraintReferenceBy("005"
                                , ErrorMessageConstraint.GetRefByMessage2(BCExchangeRate.Info, sourceEntity, "仕訳データ", "削除"));
                            break;
                        }
                    default:
                        {
                            throw;
                        }
                }

                // BusinessResult needs no cast here, unlike the entity-result methods.
                return methodContext.SetConstraintError(constraintError);
            }

            // Released only after a delete that raised no caught constraint error.
            methodContext.Unlock();

            BPContext op = CallContextAccessor.GetBPContext();
            // The summary uses the stored values because the deleted record is gone.
            op.SetOpLogSummary("@Code", sourceEntity.Code);
            op.SetOpLogSummary("@Name", sourceEntity.Name);

            return result;
        }

        #endregion

        #region ChangeCode

        /// <summary>
        /// コード変更処理
        /// </summary>
        /// <param name="beExchangeRate">為替レートビジネスエンティティ</param>
        /// <returns>戻り値（処理結果）</returns>
        [MethodExceptionAttribute(ExceptionVerbType.ChangeCode, ErrCode = MethodCode_ChangeCode + ExpErrCode)]
        [OperationLogEntry(OperationLogType.ChangeCode, "為替レート[@OldCode @OldName]を[@Code]にコード変更")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEExchangeRate> ChangeCode(BEExchangeRate beExchangeRate)
        {
            BusinessEntityResult<BEExchangeRate> result = new BusinessEntityResult<BEExchangeRate>();
            BCExchangeRateMethodContext methodContext = new BCExchangeRateMethodContext(result);

            methodContext.Target = beExchangeRate;
            methodContext.MethodCode = BCExchangeRate.MethodCode_ChangeCode;

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // The new code is checked for length against the company setting before the lock is
            // taken.
            methodContext.Constraints.Add(new ExceptionConstraintExchangeRateCodeLength());
            methodContext.Constraints.Add(new ExceptionConstraintExchangeRateCodeNumberCodeLength());
            // Lock, existence and update checks run after the code checks, in the order added.
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003"
                , ErrorMessageConstraint.GetNotExistMessage3(Info, beExchangeRate)));
            methodContext.Constraints.Add(new ConstraintUpdate("004"
                , ErrorMessageConstraint.GetUpdateMessage3(Info, beExchangeRate)));

            result = (BusinessEntityResult<BEExchangeRate>)methodContext.CheckConstraints();

            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            try
            {
                int updCount = 0;
                // The data-access ChangeCode returns the updated entity, which becomes the result
                // target.
                result.Target = DAFactory.Instance.CreateDAExchangeRate().ChangeCode(beExchangeRate, ref updCount);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintError = null;

                switch (ex.Constraint)
                {
                    // A new code already used by another rate becomes unique error "001"; other
                    // names are rethrown.
                    case BCExchangeRate.DbConstraints.UK_ExchangeRate_Code:
                        {
                            constraintError = new ConstraintUnique("001"
                                , ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beExchangeRate));

                            break;
                        }
                    default:
                        {
                            throw;
                        }
                }

                return (BusinessEntityResult<BEExchangeRate>)methodContext.SetConstraintError(constraintError);
            }

            // Released only when the code change raised no caught duplicate error.
            methodContext.Unlock();

            BPContext op = CallContextAccessor.GetBPContext();
            // Old code and name come from the stored record, the new code from the incoming
            // entity, filling the three placeholders of the log text.
            op.SetOpLogSummary("@OldCode", ((BEExchangeRate)methodContext.Source).Code);
            op.SetOpLogSummary("@OldName", ((BEExchangeRate)methodContext.Source).Name);
            op.SetOpLogSummary("@Code", beExchangeRate.Code);

            return result;
        }

        #endregion

        #region Find

        /// <summary>
        /// 検索処理
        /// </summary>
        /// <param name="beCondition">為替レート条件ビジネスエンティティ</param>
        /// <returns>戻り値（処理結果と検索結果格納）</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEExchangeRate>> Find(BEExchangeRateCondition beCondition)
        {
            BusinessEntityResult<List<BEExchangeRate>> result = new BusinessEntityResult<List<BEExchangeRate>>();
            // The variable is typed as the base BCMethodContext because only Condition, MethodCode
            // and the constraints are needed.
            BCMethodContext methodContext = new BCExchangeRateMethodContext(result);

            methodContext.Condition = beCondition;
            methodContext.MethodCode = BCExchangeRate.MethodCode_Find;

            // Only the condition's specification is validated; no lock or existence check applies
            // to a search.
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            result = (BusinessEntityResult<List<BEExchangeRate>>)methodContext.CheckConstraints();

            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Uses SelectWrapper; FindHeader differs only in calling Select and in its method
            // code.
            result.Target = DAFactory.Instance.CreateDAExchangeRate().SelectWrapper(beCondition);

            return result;
        }

        /// <summary>
        /// 検索処理
        /// </summary>
        /// <param name="beCondition">為替レート条件ビジネスエンティティ</param>
        /// <returns>戻り値（処理結果と検索結果格納）</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEExchangeRate>> FindHeader(BEExchangeRateCondition beCondition)
        {
            BusinessEntityResult<List<BEExchangeRate>> result = new BusinessEntityResult<List<BEExchangeRate>>();
            BCMethodContext methodContext = new BCExchangeRateMethodContext(result);

            methodContext.Condition = beCondition;
            methodContext.MethodCode = BCExchangeRate.MethodCode_FindHeader;

            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            result = (BusinessEntityResult<List<BEExchangeRate>>)methodContext.CheckConstraints();

            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Returns whatever Select produces for the same condition.
            result.Target = DAFactory.Instance.CreateDAExchangeRate().Select(beCondition);

            return result;
        }

        #endregion

        #region Get

        /// <summary>
        /// 取得処理
        /// </summary>
        /// <param name="id">為替レートID</param>
        /// <param name="forUpdate">ロックの有無（ロックは取る場合はtrue）</param>
        /// <returns>戻り値（処理結果と取得結果格納）</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEExchangeRate> Get(int id, bool forUpdate)
        {
            // The lock-aware result carries the exclusive record and repeated-lock flag to the
            // caller.
            BusinessEntityWithLockResult<BEExchangeRate> result = new BusinessEntityWithLockResult<BEExchangeRate>();
            BCExchangeRateMethodContext methodContext = new BCExchangeRateMethodContext(result);

            // Works from an id rather than an entity, so the constraints read TargetId.
            methodContext.TargetId = id;
            methodContext.MethodCode = BCExchangeRate.MethodCode_Get;

            // The lock is taken only when forUpdate is true; otherwise this is a plain existence
            // check and read.
            if (forUpdate)
            {
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }

            // The first argument is false here, unlike the true used by Modify, Erase and
            // ChangeCode, and the message takes no entity because none is supplied.
            methodContext.Constraints.Add(new ConstraintExist(false, "003"
                , ErrorMessageConstraint.GetNotExistMessage1(Info)));

            result = (BusinessEntityWithLockResult<BEExchangeRate>)methodContext.CheckConstraints();

            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // The stored record loaded during the checks becomes the result target.
            result.Target = (BEExchangeRate)methodContext.Source;
            result.ExclusiveRecord = methodContext.ExclusiveRecord;
            // Wraps the context's repeated-lock flag in a nullable so the result always carries a
            // value after a successful Get.
            result.IsRepeatedLock = new Nullable<bool>(methodContext.IsRepeatedLock);

            return result;
        }

        #endregion

        #region GetCount

        /// <summary>
        /// 取得処理（件数）
        /// </summary>
        /// <param name="beCondition">為替レート条件ビジネスエンティティ</param>
        /// <returns>戻り値（処理結果と取得結果格納）</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessIntResult GetCount(BEExchangeRateCondition beCondition)
        {
            BusinessIntResult result = new BusinessIntResult();
            BCMethodContext methodContext = new BCExchangeRateMethodContext(result);

            methodContext.Condition = beCondition;
            methodContext.MethodCode = BCExchangeRate.MethodCode_GetCount;

            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            // Same condition check as Find, then only the count is fetched.
            result = (BusinessIntResult)methodContext.CheckConstraints();

            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            result.BusinessValue = DAFactory.Instance.CreateDAExchangeRate().SelectCount(beCondition);

            return result;
        }

        /// <summary>
        /// 取得処理（件数）
        /// </summary>
        /// <param name="foreignCurrencyId">外貨ID</param>
        /// <returns>戻り値（処理結果と取得結果格納）</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_GetContainMasterCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessIntResult GetContainMasterCount(int foreignCurrencyId)
        {
            // No constraints are checked; the count comes straight from SelectContainsMasterCount
            // for the given foreign currency id.
            BusinessIntResult result = new BusinessIntResult();

            result.BusinessValue = DAFactory.Instance.CreateDAExchangeRate().SelectContainsMasterCount(foreignCurrencyId);

            return result;
        }

        #endregion

        #region SyncCache

        /// <summary>
        /// 財務システムキャッシュ同期処理
        /// </summary>
        /// <returns>戻り値</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Execute, ErrCode = MethodCode_SyncCache + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessIntResult SyncCache()
        {
            // Runs outside any transaction (TransactionMode.NotSupported), and the returned result
            // is the default one whatever the sync does.
            BusinessIntResult result = new BusinessIntResult();

            DAFactory.Instance.CreateDAExchangeRate().SyncCache();

            return result;
        }

        #endregion

        #region ModifyEntry_Internal

        /// <summary>
        /// 為替レート（明細）情報修正処理
        /// </summary>
        /// <param name="foreignCurrencyId">外貨ID</param>
        /// <returns>戻り値（処理結果と修正結果格納）</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_ModifyEntry_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCExchangeRateInternal.ModifyEntry_Internal(int foreignCurrencyId)
        {
            // Declared as an explicit interface member, so it can only be called through
            // IBCExchangeRateInternal; it runs no checks before updating entries that refer to the
            // given foreign currency.
            AccBusinessResult result = new AccBusinessResult();

            DAFactory.Instance.CreateDAExchangeRate().UpdateRefForeignCurrencyExchangeRate(foreignCurrencyId);

            return result;
        }

        #endregion

        #region UpdateAnnual

        /// <summary>
        /// 年度末更新用の為替レート作成処理
        /// </summary>
        /// <param name="beForeignCurrencyList">外貨ビジネスエンティティリスト</param>
        /// <param name="beExchangeRateList">為替レートビジネスエンティティリスト</param>
        /// <param name="reUpdate">再更新かどうかを表すフラグ（ただしくは true: 再更新, false: 初期処理）</param>
        /// <param name="beComp">会社情報ビジネスエンティティ</param>
        /// <param name="originalMonthRangeList">更新元領域の月度範囲リスト</param>
        /// <returns>処理結果</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateAnnual + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEExchangeRate>> IBCExchangeRateInternal.UpdateAnnual_Internal(List<BEForeignCurrency> beForeignCurrencyList
            , List<BEExchangeRate> beExchangeRateList, bool reUpdate, BEComp beComp, List<BEMonthRange> originalMonthRangeList)
        {
            // This result is shared with the context, so the early return below hands back the
            // constraint error the checks set on it.
            BusinessEntityResult<List<BEExchangeRate>> result
                = new BusinessEntityResult<List<BEExchangeRate>>();
            BCExchangeRateMethodContext methodContext = new BCExchangeRateMethodContext(result);
            // Targets holds the whole list, so the collection constraints check every rate
            // together.
            methodContext.Targets = beExchangeRateList;
            methodContext.MethodCode = BCExchangeRate.MethodCode_UpdateAnnual;

            //共通チェック
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEExchangeRate>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEExchangeRate>());
            // The code-length check is only added on a re-update; it reports error "311" through
            // SetConstraintError instead of throwing.
            if (reUpdate)
            {
                methodContext.Constraints.Add(new ConstraintUpdateAnnualExchangeRateCodeLength());
            }

            // CheckConstraints works on the same result object, so returning result here returns
            // its error status.
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            List<BEExchangeRate> resultEntityList = new List<BEExchangeRate>();

            // A shallow copy: later RemoveAll calls shrink only this list, but the rate entities,
            // their Ids and entry lists are shared with the caller and get changed.
            List<BEExchangeRate> createExchangeRateList = new List<BEExchangeRate>();
            createExchangeRateList.AddRange(beExchangeRateList);

            List<BEPastMonthRange> pastMonthRangeList = new List<BEPastMonthRange>();
            // Past ranges are built only if some rate is yearly; they are made from the source
            // area's month ranges, each marked YearBefore.Current.
            if (createExchangeRateList.Exists(target => target.Unit == ExchangeRateUnit.YearlyExchangeRate))
            {
                pastMonthRangeList = ConvertPastMonthRangeList(originalMonthRangeList);
            }

            if (reUpdate)
            {
                // On a re-update, the rates already in the destination are fetched with a null
                // condition and put first in the returned list.
                BusinessEntityResult<List<BEExchangeRate>> findResult = this.Find(null);
                resultEntityList.AddRange(findResult.Target);

                // Numeric codes are padded to the destination's code length so they can be
                // compared with the destination codes fetched above.
                FillZeroCode(createExchangeRateList, methodContext.Comp.ExchangeRateCodeLength);

                List<string> exchangeRateCodeList = findResult.Target.ConvertAll<string>(target => target.Code);

                // Drops rates whose code already exists in the destination, then trims the entries
                // of the remaining ones.
                RemoveUnnecessaryExchangeRate(createExchangeRateList, exchangeRateCodeList, beComp.StartDate, pastMonthRangeList);

                // Rewrites each entry's foreign currency id from the source currency id to the
                // destination id, and resets rate ids and previous-period flags.
                AdjustExchangeRateForReUpdate(createExchangeRateList, beForeignCurrencyList, beComp.StartDate);
            }
            else
            {
                // Initial update: every rate is copied, with its entries trimmed and its Id
                // cleared so the batch insert creates new rows.
                createExchangeRateList.ForEach(target => 
                {
                    RemoveUnnecessaryExchangeRateEntry(target, beComp.StartDate, pastMonthRangeList);

                    // ID未設定
                    target.Id = 0;

                    if (target.Unit == ExchangeRateUnit.YearlyExchangeRate)
                    {
                        // 年度更新では常に過年度フラグ
                        target.ExchangeRateEntryList.ForEach(entry => entry.PreviousPeriodRate = true);
                    }
                    else
                    {
                        // A daily or period entry counts as previous-period only when it ends
                        // before the new fiscal start; an entry ending the day before StartDate
                        // gets true, one ending on StartDate gets false.
                        target.ExchangeRateEntryList.ForEach(entry => entry.PreviousPeriodRate = entry.EndDate < beComp.StartDate);
                    }
                });
            }

            // Duplicate codes or code-length failures in the batch insert come back as an Error
            // result and are returned as they are.
            BusinessEntityResult<List<BEExchangeRate>> batchResult = this.BatchCreateForUpdateAnnual(beComp, createExchangeRateList);
            if (batchResult.Status == BusinessStatus.Error)
            {
                return batchResult;
            }
            // Newly created rates follow the existing ones, so the list holds destination rates
            // first and new rates last.
            resultEntityList.AddRange(batchResult.Target);

            result.Target = resultEntityList;
            return result;
        }

        /// <summary>
        /// ゼロ埋め処理
        /// </summary>
        /// <param name="exchangeRateList">為替レートビジネスエンティティリスト</param>
        /// <param name="totalWidth">桁数</param>
        private void FillZeroCode(List<BEExchangeRate> exchangeRateList, int totalWidth)
        {
            // Matches any character that is not a digit, so a code with even one letter is left
            // unpadded.
            Regex regex = new Regex("[^0-9]");
            exchangeRateList.ForEach(target =>
            {
                if (regex.IsMatch(target.Code)) { return; }

                // PadLeft adds leading zeros up to totalWidth; for example "12" with width 4
                // becomes "0012", and a code already at or over the width is unchanged.
                target.Code = target.Code.PadLeft(totalWidth, '0');
            });
        }

        /// <summary>
        /// 不要データ削除処理
        /// </summary>
        /// <param name="exchangeRateList">為替レートビジネスエンティティリスト</param>
        /// <param name="codeList">コードリスト</param>
        /// <param name="startDate">開始日付</param>
        /// <param name="pastMonthRangeList">過年度月度範囲リスト</param>
        private void RemoveUnnecessaryExchangeRate(List<BEExchangeRate> exchangeRateList
            , List<string> codeList, IntDate startDate, List<BEPastMonthRange> pastMonthRangeList)
        {
            BPContext context = CallContextAccessor.GetBPContext();
            // The database collation decides string equality, so codes the database treats as the
            // same also count as the same here.
            DatabaseCollationType collationType
                = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(context.DatabaseName).BusinessValue;
            HashSet<string> updateAreaExchangeRateCodeSet = new HashSet<string>(codeList, StringTool.CreateEqualityComparer(collationType));

            // コードが更新先に存在する場合は削除
            exchangeRateList.RemoveAll(target => updateAreaExchangeRateCodeSet.Contains(target.Code));

            exchangeRateList.ForEach(target =>
            {
                // Only the rates that will actually be created are trimmed.
                RemoveUnnecessaryExchangeRateEntry(target, startDate, pastMonthRangeList);
            });
        }

        /// <summary>
        /// 不要データ削除処理
        /// </summary>
        /// <param name="exchangeRate">為替レートビジネスエンティティ</param>
        /// <param name="startDate">開始日付</param>
        /// <param name="pastMonthRangeList">過年度月度範囲リスト</param>
        private void RemoveUnnecessaryExchangeRateEntry(BEExchangeRate exchangeRate, IntDate startDate, List<BEPastMonthRange> pastMonthRangeList)
        {
            // Yearly rates keep only current-period entries, since previous-period yearly rates
            // are not carried over.
            if (exchangeRate.Unit == ExchangeRateUnit.YearlyExchangeRate)
            {
                // 過年度は中身が存在しない
                exchangeRate.ExchangeRateEntryList.RemoveAll(entry => entry.PreviousPeriodRate);
            }
            else
            {
                // Computes a cut-off exactly one year before the fiscal start for daily and period
                // rates.
                IntDate startDateYearBefore = startDate;
                // When the start falls on February 29 it is first moved to March 1, so the cut-off
                // becomes March 1 of the previous year instead of depending on how AddYears
                // handles a leap day.
                if (IntDate.IsLeapYear(startDateYearBefore.Year)
                    && startDateYearBefore.Month == 2 && startDateYearBefore.Day == 29)
                {
                    startDateYearBefore = startDateYearBefore.AddDays(1);
                }
                startDateYearBefore = startDateYearBefore.AddYears(-1);
                // Entries that end strictly before the cut-off are removed; an entry ending on the
                // cut-off itself is kept.
                exchangeRate.ExchangeRateEntryList.RemoveAll(entry => entry.EndDate < startDateYearBefore);
            }

            // レート 0 を削除
            exchangeRate.RemoveRateZeroEntry();

            // ソート
            exchangeRate.SortExchangeRateEntry(new List<BEMonthRange>(), pastMonthRangeList);
        }

        /// <summary>
        /// 月度範囲ビジネスエンティティを過年度月度範囲ビジネスエンティティに変換する。
        /// </summary>
        /// <param name="monthRangeList">月度範囲ビジネスエンティティ</param>
        /// <returns>過年度月度範囲ビジネスエンティティリスト</returns>
        private List<BEPastMonthRange> ConvertPastMonthRangeList(List<BEMonthRange> monthRangeList)
        {
            // Copies each source month range field for field into a previous-period range tagged
            // YearBefore.Current, giving the source year's months as the destination's previous
            // year.
            return monthRangeList.ConvertAll(monthRange =>
            {
                return new BEPastMonthRange()
                {
                    Id = monthRange.Id,
                    Month = monthRange.Month,
                    FromDate = monthRange.FromDate,
                    ToDate = monthRange.ToDate,
                    QuarterMode = monthRange.QuarterMode,
                    HalfMode = monthRange.HalfMode,
                    State = monthRange.State,
                    OrderNumber = monthRange.OrderNumber,
                    YearBefore = YearBefore.Current
                };
            });
        }

        /// <summary>
        /// 再更新処理に向けての外貨ID補正処理。
        /// </summary>
        /// <param name="exchangeRateList">為替レートビジネスエンティティリスト</param>
        /// <param name="beForeignCurrencyList">外貨ビジネスエンティティリスト</param>
        /// <param name="startDate">開始日付</param>
        private void AdjustExchangeRateForReUpdate(List<BEExchangeRate> exchangeRateList
            , List<BEForeignCurrency> beForeignCurrencyList, IntDate startDate)
        {
            // 外貨ID補正
            Dictionary<int, BEForeignCurrency> foreignCurrencyDic = new Dictionary<int, BEForeignCurrency>();
            // Maps source currency id (OrgId) to destination currency; currencies with OrgId 0
            // have no source and are skipped, and a repeated OrgId makes Dictionary.Add throw.
            beForeignCurrencyList.ForEach(foreignCurrency =>
            {
                if (foreignCurrency.OrgId != 0)
                {
                    foreignCurrencyDic.Add(foreignCurrency.OrgId, foreignCurrency);
                }
            });

            // Each remaining rate is reset to Id 0 so it is inserted as a new record.
            exchangeRateList.ForEach(exchangeRate =>
            {
                //ID未設定
                exchangeRate.Id = 0;

                exchangeRate.ExchangeRateEntryList.ForEach(entry =>
                {
                    BEForeignCurrency foreignCurrency;
                    // An entry whose currency has no destination counterpart throws, which stops
                    // the whole annual update instead of skipping the entry.
                    if (!foreignCurrencyDic.TryGetValue(entry.ForeignCurrencyId, out foreignCurrency))
                    {
                        throw AccExceptionFactory.CreateKeyNotFoundException("外貨ID");
                    }
                    // From here on the entry refers to the destination foreign currency.
                    entry.ForeignCurrencyId = foreignCurrency.Id;

                    // Same flag rule as the initial path: every yearly entry is previous-period,
                    // and other entries only when they end before startDate.
                    if (exchangeRate.Unit == ExchangeRateUnit.YearlyExchangeRate)
                    {
                        entry.PreviousPeriodRate = true;
                    }
                    else
                    {
                        entry.PreviousPeriodRate = entry.EndDate < startDate;
                    }
                });
            });
        }

        /// <summary>
        /// 年度末更新処理用（一括作成）
        /// </summary>
        /// <param name="beComp">会社情報ビジネスエンティティ</param>
        /// <param name="beExchangeRateList">為替レートビジネスエンティティリスト</param>
        /// <returns>処理結果</returns>
        private BusinessEntityResult<List<BEExchangeRate>> BatchCreateForUpdateAnnual(BEComp beComp, List<BEExchangeRate> beExchangeRateList)
        {
            BusinessEntityResult<List<BEExchangeRate>> result
                = new BusinessEntityResult<List<BEExchangeRate>>();
            // A separate context with its own result is used, so only batch-insert errors are
            // reported here.
            BCExchangeRateMethodContext methodContext = new BCExchangeRateMethodContext(result);
            methodContext.Targets = beExchangeRateList;
            methodContext.MethodCode = BCExchangeRate.MethodCode_UpdateAnnual;

            // 会社基本情報取得
            methodContext.Comp = beComp;

            // 初期化
            methodContext.Constraints.Clear();
            methodContext.Constraints.Add(new ExceptionConstraintExchangeRateCodeNumberCodeLength());

            // 為替レートコードチェック
            if (methodContext.Targets.Exists(target =>
            {
                methodContext.Target = target;
                return methodContext.CheckConstraints().Status == BusinessStatus.Error;
            }))
            {
                return result;
            }

            List<BEExchangeRate> createResult = null;

            try
            {
                // 一括作成
                int insCount;
                // Every rate is inserted in one call; the insert count is not used.
                createResult = DAFactory.Instance.CreateDAExchangeRate().BatchInsert(beExchangeRateList, out insCount);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintError = null;

                switch (ex.Constraint)
                {
                    case BCExchangeRate.DbConstraints.UK_ExchangeRate_Code:
                        {
                            // The batch gives no single entity to name, so a generic bulk-create
                            // message is used for the duplicate code.
                            constraintError = new ConstraintUnique("001"
                                , ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "一括作成"));

                            break;
                        }
                    default:
                        {
                            throw;
                        }
                }

                return (BusinessEntityResult<List<BEExchangeRate>>)methodContext.SetConstraintError(constraintError);
            }
            // The inserted entities returned by the data-access layer become the target.
            result.Target = createResult;

            return result;
        }

        #endregion
        #region プライベートクラス定義
        /// <summary>
        /// Pairs old and new entry rates into log rows and turns them into operation log detail
        /// lines, one per entry.
        /// </summary>
        private class ExchangeRateLogManager
        {
            /// <summary>
            /// One row per distinct entry; each row can carry a before rate, an after rate or both.
            /// </summary>
            private List<ExchangeRateLog> m_LogList = new List<ExchangeRateLog>();
            /// <summary>
            /// Month ranges keyed by month number; the constructor throws if either list repeats a
            /// month.
            /// </summary>
            private Dictionary<int, BEMonthRange> m_MonthRangeDict = new Dictionary<int, BEMonthRange>();
            private Dictionary<int, BEPastMonthRange> m_PastMonthRangeDict = new Dictionary<int, BEPastMonthRange>();

            public ExchangeRateLogManager(List<BEMonthRange> monthRangeList, List<BEPastMonthRange> pastMonthRangeList)
            {
                monthRangeList.ForEach(monthRange =>
                {
                    m_MonthRangeDict.Add(monthRange.Month, monthRange);
                });

                pastMonthRangeList.ForEach(pastMonthRange =>
                {
                    m_PastMonthRangeDict.Add(pastMonthRange.Month, pastMonthRange);
                });
            }

            public void ClearLog()
            {
                m_LogList.Clear();
            }

            /// <summary>
            /// 変更「前」の為替レートデータをログ情報として追加
            /// </summary>
            /// <param name="entryList">為替レートビジネスエンティティのリスト</param>
            /// <param name="unit">入力単位　年次レートを指定する場合のみ指定</param>
            public void AddBeforeLog(List<BEExchangeRateEntry> entryList, ExchangeRateUnit unit)
            {
                // A null entry list adds nothing.
                if (entryList == null) { return; }

                List<ExchangeRateLog> addLogList = new List<ExchangeRateLog>();

                entryList.ForEach(entry =>
                {
                    // Reuses a row that matches this entry, so a before and after for the same
                    // entry share one log line.
                    ExchangeRateLog log = m_LogList.Find(log_ =>
                    {
                        return log_.EqualsExchangeEntry(entry);
                    });

                    if (log == null)
                    {
                        // Only one of the two ranges is looked up, chosen by the entry's
                        // previous-period flag, and the other stays null.
                        BEMonthRange monthRange = null;
                        BEPastMonthRange pastMonthRange = null;
                        if (entry.PreviousPeriodRate)
                        {
                            m_PastMonthRangeDict.TryGetValue(entry.Month, out pastMonthRange);
                            // For yearly rates a missing range is fatal because the log key needs
                            // its month; for other units a missing range is allowed and stays
                            // null.
                            if (unit == ExchangeRateUnit.YearlyExchangeRate
                                && pastMonthRange == null)
                            {
                                throw new TormetoBCException("指定された過年度月度範囲が見つかりませんでした。");
                            }
                        }
                        else
                        {
                            m_MonthRangeDict.TryGetValue(entry.Month, out monthRange);
                            if (unit == ExchangeRateUnit.YearlyExchangeRate
                                && monthRange == null)
                            {
                                throw new TormetoBCException("指定された月度範囲が見つかりませんでした。");
                            }
                        }

                        log = new ExchangeRateLog(entry, monthRange, pastMonthRange);

                        // New rows are collected separately and added after the loop, so the Find
                        // above only sees rows from earlier calls.
                        addLogList.Add(log);
                    }

                    // The rate is set on the matched row or the new one alike.
                    log.BeforeRate = entry.Rate;
                });

                m_LogList.AddRange(addLogList);
            }

            /// <summary>
            /// 変更「後」の為替レートデータをログ情報として追加
            /// </summary>
            /// <param name="entryList">為替レートビジネスエンティティのリスト</param>
            /// <param name="unit">入力単位　年次レートを指定する場合のみ指定</param>
            public void AddAfterLog(List<BEExchangeRateEntry> entryList, ExchangeRateUnit unit)
            {
                // Mirrors AddBeforeLog, but fills AfterRate; when called after AddBeforeLog it
                // completes rows whose entry is unchanged in ids, dates, flag and month.
                if (entryList == null) { return; }

                List<ExchangeRateLog> addLogList = new List<ExchangeRateLog>();

                entryList.ForEach(entry =>
                {
                    ExchangeRateLog log = m_LogList.Find(log_ =>
                    {
                        return log_.EqualsExchangeEntry(entry);
                    });

                    if (log == null)
                    {
                        BEMonthRange monthRange = null;
                        BEPastMonthRange pastMonthRange = null;
                        if (entry.PreviousPeriodRate)
                        {
                            // Same lookup and yearly-only error rule as in AddBeforeLog.
                            m_PastMonthRangeDict.TryGetValue(entry.Month, out pastMonthRange);
                            if (unit == ExchangeRateUnit.YearlyExchangeRate
                                && pastMonthRange == null)
                            {
                                throw new TormetoBCException("指定された過年度月度範囲が見つかりませんでした。");
                            }
                        }
                        else
                        {
                            m_MonthRangeDict.TryGetValue(entry.Month, out monthRange);
                            if (unit == ExchangeRateUnit.YearlyExchangeRate
                                && monthRange == null)
                            {
                                throw new TormetoBCException("指定された月度範囲が見つかりませんでした。");
                            }
                        }

                        log = new ExchangeRateLog(entry, monthRange, pastMonthRange);

                        addLogList.Add(log);
                    }

                    // An entry present only after the change keeps a BeforeRate of zero, which
                    // CreateLogCore shows as empty.
                    log.AfterRate = entry.Rate;
                });

                m_LogList.AddRange(addLogList);
            }

            /// <summary>
            /// ログを作成する。
            /// </summary>
            /// <param name="context">BPContext</param>
            /// <param name="foreignCurrencyList">外貨ビジネスエンティティのリスト</param>
            /// <param name="unit">入力単位</param>
            public void CreateLog(BPContext context, List<BEForeignCurrency> foreignCurrencyList, ExchangeRateUnit unit)
            {
                // Wraps the context's detail call in a delegate so CreateLogCore works with any
                // detail writer.
                Action<string, string, string> createLog = (itemName, oldValue, newValue) =>
                {
                    context.CurrentOpLog.AddDetailValue(itemName, oldValue, newValue);
                };

                CreateLogCore(foreignCurrencyList, unit, createLog);
            }
            
            /// <summary>
            /// ログを作成する。
            /// </summary>
            /// <param name="foreignCurrencyList">外貨ビジネスエンティティのリスト</param>
            /// <param name="unit">入力単位</param>
            /// <param name="createAction">ログ作成のデリゲート</param>
            private void CreateLogCore(List<BEForeignCurrency> foreignCurrencyList, ExchangeRateUnit unit, Action<string, string, string> createAction)
            {
                // Sorting groups rows by rate id and currency, which lets the loop below reuse the
                // currency it looked up last.
                m_LogList.Sort();

                BEForeignCurrency targetForeignCurrency = null;
                string rateFormatString = string.Empty;

                m_LogList.ForEach(log =>
                {
                    // The currency lookup runs only when the currency id changes from the previous
                    // row.
                    if (targetForeignCurrency == null ||
                        targetForeignCurrency.Id != log.ForeignCurrencyId)
                    {
                        targetForeignCurrency = foreignCurrencyList.Find(target =>
                        {
                            return target.Id == log.ForeignCurrencyId;
                        });

                        // A row whose currency is missing from the supplied list throws rather
                        // than being logged without a name.
                        if (targetForeignCurrency == null)
                        {
                            throw new TormetoBCException("ログ詳細を登録時に指定された外貨マスターが見つかりませんでした。");
                        }

                        // Builds a fixed-point format from the currency's decimal places; for
                        // example 2 gives "F2", so 1.5 prints as "1.50".
                        rateFormatString = string.Format("F{0}", targetForeignCurrency.DecimalPlaces);
                    }

                    string key;
                    if (unit == ExchangeRateUnit.YearlyExchangeRate)
                    {
                        // For yearly rates the key is the month plus the currency name; the needed
                        // range is non-null because the Add methods throw when it is missing.
                        int month = log.IsPreviousPeriodRate ? log.PastMonthRange.Month : log.MonthRange.Month;
                        key = string.Format(OpLogDetailFormatMonth, month, targetForeignCurrency.Name);
                    }
                    else
                    {
                        // For other units the key is the start and end date plus the currency
                        // name.
                        key = string.Format(OpLogDetailFormatDate, log.StartDate.ToAccSeirekiString(), log.EndDate.ToAccSeirekiString(), targetForeignCurrency.Name);
                    }

                    // A zero rate is logged as an empty string, which is how a missing
                    // before-state or after-state appears.
                    string beforeValue = decimal.Equals(log.BeforeRate, 0) ? string.Empty : log.BeforeRate.ToString(rateFormatString);
                    string afterValue = decimal.Equals(log.AfterRate, 0) ? string.Empty : log.AfterRate.ToString(rateFormatString);
                    
                    createAction(key, beforeValue, afterValue);
                });
            }

            /// <summary>
            /// ログ情報
            /// </summary>
            private class ExchangeRateLog : IComparable<ExchangeRateLog>
            {
                /// <summary>
                /// Identity fields are set once in the constructor; only the two rates change
                /// afterwards.
                /// </summary>
                public int ExchangeRateId { get; private set; }
                public int ForeignCurrencyId { get; private set; }
                public BEMonthRange MonthRange { get; private set; }
                public BEPastMonthRange PastMonthRange { get; private set; }
                public IntDate StartDate { get; private set; }
                public IntDate EndDate { get; private set; }
                public decimal BeforeRate { get; set; }
                public decimal AfterRate { get; set; }
                public bool IsPreviousPeriodRate { get; private set; }

                /// <summary>
                /// Copies identity fields from the entry; only the range matching the entry's flag
                /// is normally non-null.
                /// </summary>
                public ExchangeRateLog(BEExchangeRateEntry beExchangeRateEntry, BEMonthRange monthRange, BEPastMonthRange pastMonthRange)
                {
                    this.ExchangeRateId = beExchangeRateEntry.ExchangeRateId;
                    this.ForeignCurrencyId = beExchangeRateEntry.ForeignCurrencyId;
                    this.StartDate = beExchangeRateEntry.StartDate;
                    this.EndDate = beExchangeRateEntry.EndDate;
                    this.MonthRange = monthRange;
                    this.PastMonthRange = pastMonthRange;
                    this.IsPreviousPeriodRate = beExchangeRateEntry.PreviousPeriodRate;
                }

                /// <summary>
                /// Two entries match when flag, rate id, currency id and dates are equal, with the
                /// month also compared whenever this row holds the relevant range.
                /// </summary>
                public bool EqualsExchangeEntry(BEExchangeRateEntry entry)
                {
                    if (this.IsPreviousPeriodRate != entry.PreviousPeriodRate) { return false; }

                    if (this.IsPreviousPeriodRate)
                    {
                        // With no range stored, the month is not compared, so non-yearly entries
                        // match on ids and dates only.
                        if (this.PastMonthRange != null && this.PastMonthRange.Month != entry.Month) { return false; }
                    }
                    else
                    {
                        if (this.MonthRange != null && this.MonthRange.Month != entry.Month) { return false; }
                    }

                    return this.ExchangeRateId == entry.ExchangeRateId
                        && this.ForeignCurrencyId == entry.ForeignCurrencyId
                        && this.StartDate == entry.StartDate
                        && this.EndDate == entry.EndDate;
                }

                /// <summary>
                /// Orders by rate id, currency id, previous-period before current, month order,
                /// then start and end date.
                /// </summary>
                public int CompareTo(ExchangeRateLog other)
                {
                    int result = this.ExchangeRateId.CompareTo(other.ExchangeRateId);
                    if (result != 0) { return result; }

                    result = this.ForeignCurrencyId.CompareTo(other.ForeignCurrencyId);
                    if (result != 0) { return result; }

                    result = this.IsPreviousPeriodRate.CompareTo(other.IsPreviousPeriodRate);
                    // bool.CompareTo puts false before true, so the sign is flipped to put
                    // previous-period rows first.
                    if (result != 0) { return result * -1; }

                    // Month order is compared only when both rows have the same kind of range;
                    // otherwise the dates decide.
                    if (this.MonthRange != null && other.MonthRange != null)
                    {
                        result = this.MonthRange.OrderNumber.CompareTo(other.MonthRange.OrderNumber);
                        if (result != 0) { return result; }
                    }

                    if (this.PastMonthRange != null && other.PastMonthRange != null)
                    {
                        result = this.PastMonthRange.OrderNumber.CompareTo(other.PastMonthRange.OrderNumber);
                        if (result != 0) { return result; }
                    }

                    result = this.StartDate.CompareTo(other.StartDate);
                    if (result != 0) { return result; }

                    return this.EndDate.CompareTo(other.EndDate);
                }
            }
        }
        #endregion

        #region プライベートクラス定義

        /// <summary>
        /// 為替レートコード桁数チェック
        /// </summary>
        private sealed class ExceptionConstraintExchangeRateCodeLength : IBusinessConstraint
        {
            /// <summary>
            /// チェック
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                // Returns silently for a different context type or a non-rate target, so the check
                // simply passes.
                BCExchangeRateMethodContext context = methodContext as BCExchangeRateMethodContext;
                if (context == null) { return; }

                BEExchangeRate target = context.Target as BEExchangeRate;
                if (target == null) { return; }

                // 会社基本情報の取得
                if (!context.RetrieveComp()) { return; }

                // Codes longer than the company's code length throw; shorter codes pass this
                // check.
                if (target.Code.Length > context.Comp.ExchangeRateCodeLength)
                {
                    throw new TormetoBCException(string.Format("為替レート '{0} {1}' は会社基本情報の為替レートコード桁数を超えています。", target.Code, target.Name));
                }
            }
        }

        /// <summary>
        /// 為替レートコード桁数チェック（数値コード版）
        /// </summary>
        private sealed class ExceptionConstraintExchangeRateCodeNumberCodeLength : IBusinessConstraint
        {
            /// <summary>
            /// チェック
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                BCExchangeRateMethodContext context = methodContext as BCExchangeRateMethodContext;
                if (context == null) { return; }

                BEExchangeRate target = context.Target as BEExchangeRate;
                if (target == null) { return; }

                // 会社基本情報の取得
                if (!context.RetrieveComp()) { return; }

                // Codes containing any non-digit are exempt; purely numeric codes must match the
                // company length exactly.
                Regex regex = new Regex("[^0-9]");
                if (regex.Match(target.Code).Success) { return; }

                // With a length of 4, "0012" passes, "12" throws and "A12" was skipped above.
                if (target.Code.Length != context.Comp.ExchangeRateCodeLength)
                {
                    throw new TormetoBCException(string.Format("為替レート '{0} {1}' は会社基本情報の為替レートコード桁数と一致していません。", target.Code, target.Name));
                }
            }
        }

        /// <summary>
        /// 為替レート期間の重複チェック
        /// </summary>
        private sealed class ExceptionConstraintDuplicateExchangeRateRange : IBusinessConstraint
        {
            /// <summary>
            /// One message is used for both the yearly and the date-based overlap failures.
            /// </summary>
            private static readonly string s_ErrorMessage = "指定した為替レート内容に誤りがあります。" + Environment.NewLine + "為替レートの期間が重複して指定されました。";

            /// <summary>
            /// チェック
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                BCExchangeRateMethodContext context = methodContext as BCExchangeRateMethodContext;
                if (context == null) { return; }

                BEExchangeRate target = context.Target as BEExchangeRate;
                if (target == null) { return; }

                // Unlike the length checks, a failure to load month ranges throws instead of
                // passing silently.
                if (!context.RetrieveMonthRange())
                {
                    throw new TormetoBCException("月度範囲の取得に失敗しました。");
                }

                List<BEPastMonthRange> pastMonthRangeList = new List<BEPastMonthRange>();
                // Previous-period ranges are loaded only for yearly rates that contain
                // previous-period entries.
                if (target.Unit == ExchangeRateUnit.YearlyExchangeRate)
                {
                    if (target.ExchangeRateEntryList.Exists(entry => entry.PreviousPeriodRate))
                    {
                        if (!context.RetrievePastCompTermBefore1Year())
                        {
                            throw new TormetoBCException("過年度会計期間の取得に失敗しました。");
                        }

                        pastMonthRangeList.AddRange(context.PastCompTermBefore1Year.PastMonthRangeList);
                    }
                }

                // Entries are grouped by foreign currency, so overlaps are only checked within one
                // currency.
                Dictionary<int, List<BEExchangeRateEntry>> entryListDic = target.GetEntryDictBasedForeignCurrencyId(context.MonthRangeList, pastMonthRangeList);

                foreach (List<BEExchangeRateEntry> entryList in entryListDic.Values)
                {
                    if (target.Unit == ExchangeRateUnit.YearlyExchangeRate)
                    {
                        // A yearly rate may hold one entry per month and previous-period flag;
                        // three entries of which two share month 4 and flag false give two groups,
                        // fewer than three, so it throws.
                        int compareCount = entryList.GroupBy(entry => new { entry.Month, entry.PreviousPeriodRate }).Count();
                        if (entryList.Count > compareCount) { throw new TormetoBCException(s_ErrorMessage); }
                    }
                    else
                    {
                        // Compares each entry only with the next one in the list, so it relies on
                        // the order in which GetEntryDictBasedForeignCurrencyId returns the
                        // entries.
                        for (int loopIndex = 0; loopIndex < entryList.Count - 1; loopIndex++)
                        {
                            BEExchangeRateEntry entry = entryList[loopIndex];
                            // Touching counts as overlap: a next entry starting on the same day
                            // the current one ends throws.
                            if (entryList[loopIndex + 1].StartDate <= entry.EndDate)
                            {
                                throw new TormetoBCException(s_ErrorMessage);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 為替レート年度末更新用コードチェック
        /// </summary>
        private sealed class ConstraintUpdateAnnualExchangeRateCodeLength : IBusinessConstraint
        {
            /// <summary>
            /// チェック
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                // Returns silently for another context type, or when the company cannot be
                // retrieved.
                BCExchangeRateMethodContext context = methodContext as BCExchangeRateMethodContext;
                if (context == null) { return; }

                // 会社基本情報の取得
                if (!context.RetrieveComp()) { return; }

                // An empty list is checked first because Max throws on an empty sequence.
                if (context.Targets.Count == 0) { return; }

                // Only the longest code matters; for example a longest code of 6 against a company
                // length of 4 sets error "311".
                if (context.Targets.Max(target => target.Code.Length) > context.Comp.ExchangeRateCodeLength)
                {
                    // Sets an error rather than throwing, so UpdateAnnual_Internal sees the Error
                    // status and returns it.
                    context.SetConstraintError("311"
                        , "更新先領域の為替レートコード桁数が更新元領域より小さいため、更新できません。" +
                        Environment.NewLine + "更新先領域のコード桁数を変更してください。");
                }
            }
        }

        /// <summary>
        /// 過年度会計期間存在チェック
        /// </summary>
        private sealed class ExceptionConstraintRefPastCompTermBefore1Year : IBusinessConstraint
        {
            /// <summary>
            /// Name of the operation, inserted into the error message.
            /// </summary>
            private string m_FunctionName;

            public ExceptionConstraintRefPastCompTermBefore1Year(string functionName)
            {
                m_FunctionName = functionName;
            }

            /// <summary>
            /// チェック
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                BCExchangeRateMethodContext context = methodContext as BCExchangeRateMethodContext;
                // Unlike the other constraints here, a wrong context or target type throws instead
                // of passing.
                if (context == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                BEExchangeRate target = context.Target as BEExchangeRate;
                if (target == null)
                {
                    throw AccExceptionFactory.CreateInvalidOperationException("methodContext");
                }

                // 年次レートでのみ過年度会計期間が必要
                if (target.Unit != ExchangeRateUnit.YearlyExchangeRate) { return; }

                // 過年度のレートが含まれているか
                if (!target.ExchangeRateEntryList.Exists(entry => entry.PreviousPeriodRate)) { return; }

                // 過年度会計期間取得
                if (!context.RetrievePastCompTermBefore1Year())
                {
                    // Raised only for a yearly rate with previous-period entries when the
                    // previous-period fiscal term cannot be retrieved.
                    throw new TormetoBCException(string.Format("前期の過年度会計期間が存在しないため、{0}できません。", m_FunctionName));
                }
            }
        }
        #endregion

        /// <summary>
        /// テーブルパラメータ定義
        /// </summary>
        internal static class DbConstraints
        {
            /// <summary>
            /// Constraint names compared against the Constraint property of the database exceptions
            /// caught above.
            /// </summary>
            public const string PK_ExchangeRate = "PK_ExchangeRate";
            public const string UK_ExchangeRate_Code = "UK_ExchangeRate_Code";
            public const string FK_ExchangeRateEntry_ExchangeRateId = "FK_ExchangeRateEntry_ExchangeRateId";
            public const string FK_ExchangeRateEntry_ForeignCurrencyId = "FK_ExchangeRateEntry_ForeignCurrencyId";
        }
    }
}
