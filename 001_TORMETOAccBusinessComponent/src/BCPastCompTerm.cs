/*
 * Reads, validates and saves the past-year accounting terms, the fiscal periods one to four years
 * before the company's current term, each holding twelve month ranges. Each public method builds a
 * BCPastCompTermMethodContext, sets its Target, Condition or TargetId and a method code, adds
 * constraint objects, and runs CheckConstraints; it returns at once if the result status is Error.
 * Only after that does it read company settings through RetrieveXComp and call the DAPastCompTerm
 * data access object from DAFactory. Where ConstraintBeginAllLocks was added, Unlock is called on
 * the successful path. Past dates are derived from the company's current StartDate and EndDate by
 * CreatePastCompTerm. The private nested constraint classes check the submitted month ranges
 * before Modify writes them.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using TORMETO.BaseFramework.Menu;
    using TORMETO.Acc.DataAccess;
    using TORMETO.Acc.BusinessEntity;

    /// <summary>
    /// 過年度会計期間用ビジネス層です。
    /// </summary>
    [ExceptionContext("過年度会計期間", "BCPCT", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.Required)]
    [OperationLogContext]
    public class BCPastCompTerm : ContextBoundObject, IBCPastCompTermInternal, IBCPastCompTerm
    {
        #region 定数

        /// <summary>
        /// Label text passed into the error-message builders of the existence, update and unique
        /// constraints.
        /// </summary>
        internal const string Info = "過年度会計期間";
        internal const string ErrCode = "BCPCT";
        /// <summary>
        /// Each MethodException attribute code is a method code with this suffix appended, for
        /// example BCPCT + 020 + 900 = BCPCT020900 for Modify.
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// Concatenated at compile time, giving BCPCT020; the context carries it while the
        /// constraints run.
        /// </summary>
        private const string MethodCode_Modify = ErrCode + "020";
        private const string MethodCode_Find = ErrCode + "050";
        private const string MethodCode_Get = ErrCode + "060";
        private const string MethodCode_Initialize = ErrCode + "703";
        private const string MethodCode_UpdateAnnual = ErrCode + "951";

        #endregion // 定数

        #region 公開メソッド

        #region Modify

        /// <summary>
        /// 過年度会計期間を登録変更します。
        /// </summary>
        /// <param name="bePastCompTerm">
        /// 登録変更する内容が設定された過年度会計期間実体クラスのインスタンス。
        /// </param>
        /// <returns>
        /// 過年度会計期間実体クラスのインスタンス
        /// </returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "020900")]
        public BusinessEntityResult<BEPastCompTerm> Modify(BEPastCompTerm bePastCompTerm)
        {
            // The context is built around this result object. CheckConstraints hands a result
            // back, and the method continues with that returned object.
            BusinessEntityResult<BEPastCompTerm> beResult =
                new BusinessEntityResult<BEPastCompTerm>();

            BCPastCompTermMethodContext bcContext =
                new BCPastCompTermMethodContext(beResult);
            // Every constraint reads the entity through methodContext.Target, so Target must be
            // set before CheckConstraints runs.
            bcContext.Target = bePastCompTerm;
            bcContext.MethodCode = MethodCode_Modify;

            // 制約クラスを追加
            bcContext.Constraints.Add(new ExceptionConstraintNotNull());
            // Constraints run in the order they are added. Locks are begun before the existence
            // and update checks read the stored record.
            bcContext.Constraints.Add(new ExceptionConstraintSpec());
            bcContext.Constraints.Add(new ConstraintBeginAllLocks());
            // The message arguments are evaluated here, while the list is being built and before
            // ExceptionConstraintNotNull has run. The null test keeps a null argument from
            // throwing at this point.
            bcContext.Constraints.Add(new ConstraintExist(
                true, "003",
                ErrorMessageConstraint.GetNotExistMessage2(
                Info, (bePastCompTerm != null ? bePastCompTerm.YearBefore.ToStringEx(): string.Empty))));
            // 更新による制約(IDが一致していれば更新して良い)
            bcContext.Constraints.Add(new ConstraintUpdate(
                "004",
                ErrorMessageConstraint.GetUpdateMessage2(
                Info, (bePastCompTerm != null ? bePastCompTerm.YearBefore.ToStringEx() : string.Empty))));
            // Count requires exactly 12 rows and OrderNumber rejects duplicates. The checks that
            // follow look up each row by order number 1 through Count with Find.
            bcContext.Constraints.Add(new ExceptionConstraintPastMonthRangeCount());
            bcContext.Constraints.Add(new ExceptionConstraintPastMonthRangeOrderNumber());
            bcContext.Constraints.Add(new ExceptionConstraintPastMonthRangeDateChain());
            bcContext.Constraints.Add(new ExceptionConstraintPastMonthRangeMonth());
            bcContext.Constraints.Add(new ExceptionConstraintPastMonthRangeQuarterMode());
            bcContext.Constraints.Add(new ExceptionConstraintPastMonthRange());
            bcContext.Constraints.Add(new ExceptionConstraintPastMonthRangeThreeMonths());
            bcContext.Constraints.Add(new ExceptionConstraintPastMonthRangeDate());

            // 業務相関チェックを行う
            beResult = (BusinessEntityResult<BEPastCompTerm>)bcContext.CheckConstraints();

            // エラーが発生していたら、以下の業務フローは実行しない
            if (beResult.Status == BusinessStatus.Error)
            {
                // On a constraint error nothing is normalized, erased or written.
                return beResult;
            }

            // 会社基本設定に変更がないかチェック
            if (!bcContext.RetrieveXComp())
            {
                // When RetrieveXComp reports false, beResult is returned as it stands and the
                // update is skipped.
                return beResult;
            }

            // Source is the stored record the context holds after the checks. Its YearBefore
            // replaces the submitted one, so the update keeps the stored year. Every month row is
            // stamped with the same value so that the header and its rows agree.
            BEPastCompTerm source = bcContext.Source as BEPastCompTerm;

            bePastCompTerm.YearBefore = source.YearBefore;
            bePastCompTerm.PastMonthRangeList.ForEach(target => target.YearBefore = source.YearBefore);

            // Disabled rows are cleared first, and only then is HalfMode derived from QuarterMode.
            // For example, a disabled row sent with QuarterMode.Third ends with QuarterMode.None
            // and HalfMode.None, not SecondHalf.
            bePastCompTerm.PastMonthRangeList.ForEach(pastMonthRange =>
                {
                    // 月度範囲の状態が無効なら開始日、終了日、四半期区分をクリア
                    if (!pastMonthRange.State)
                    {
                        pastMonthRange.FromDate = IntDate.Empty;
                        pastMonthRange.ToDate = IntDate.Empty;
                        pastMonthRange.QuarterMode = QuarterMode.None;
                    }

                    switch (pastMonthRange.QuarterMode)
                    {
                        case QuarterMode.None:
                            pastMonthRange.HalfMode = HalfMode.None;
                            break;
                        // First and second quarters map to the first half; third and fourth
                        // quarters map to the second half.
                        case QuarterMode.First:
                        case QuarterMode.Second:
                            pastMonthRange.HalfMode = HalfMode.FirstHalf;
                            break;
                        case QuarterMode.Third:
                        case QuarterMode.Fourth:
                            pastMonthRange.HalfMode = HalfMode.SecondHalf;
                            break;
                        // Any other QuarterMode value leaves HalfMode as the caller sent it.
                        default:
                            break;
                    }
                }
            );

            // 月度範囲を更新する前に過年度残高を削除
            BCFactory.Instance.CreateBCPastZanInternal().BatchErase_Internal(0, 0, 0, bePastCompTerm, null);

            // Past balances for this term have just been erased by BatchErase_Internal. That erase
            // and this update both run under the method's TransactionSupport(Required) attribute.
            try
            {
                int d = 0;
                // The entity that UpdateWrapper returns becomes the result target.
                beResult.Target = DAFactory.Instance.CreateDAPastCompTerm().UpdateWrapper(bePastCompTerm, out d);
            }
            catch (ReferenceConstraintException)
            {
                // The reference-constraint exception is passed on to the caller unchanged.
                throw;
            }

            // Unlock is reached only on the success path. The early returns above leave the method
            // without calling it.
            bcContext.Unlock();

            return beResult;
        }

        #endregion // Modify

        #region Find

        /// <summary>
        /// 過年度会計期間を検索します。
        /// </summary>
        /// <param name="beCondition">検索条件アセンブラ</param>
        /// <returns>
        /// 見つかった過年度会計期間実体クラスのインスタンスを格納したリスト
        /// </returns>
        [TransactionSupport(TransactionMode.Supported)]
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "050900")]
        public BusinessEntityResult<List<BEPastCompTerm>> Find(BEPastCompTermCondition beCondition)
        {
            BusinessEntityResult<List<BEPastCompTerm>> result = new BusinessEntityResult<List<BEPastCompTerm>>();

            // Find adds only the condition spec check. No lock or existence constraint is added.
            BCPastCompTermMethodContext methodContext = new BCPastCompTermMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            // 業務相関チェックを行う
            result = (BusinessEntityResult<List<BEPastCompTerm>>)methodContext.CheckConstraints();

            // エラーが発生していたら、以下の業務フローは実行しない
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 会社基本設定に変更がないかチェック
            if (!methodContext.RetrieveXComp())
            {
                return result;
            }

            // XComp was loaded by RetrieveXComp above. The ValidTermOnly filter below needs it, so
            // this step has to follow that call.
            List<BEPastCompTerm> retList = DAFactory.Instance.CreateDAPastCompTerm().SelectWrapper(beCondition);

            // With a null condition, or with ValidTermOnly false, every selected row is returned.
            if (beCondition != null && beCondition.ValidTermOnly)
            {
                // A term is dropped when the company's current term number minus its years-before
                // count is zero or less. With Comp.Number 3, Before1Year gives 2 and is kept,
                // while Before3Year gives 0 and Before4Year gives -1, and both are removed.
                retList.RemoveAll(target => BCPastCompTerm.GetPastCompTermNumber(target.YearBefore, methodContext.XComp) <= 0);
            }

            result.Target = retList;

            return result;
        }

        #endregion // Find

        #region Get

        /// <summary>
        /// 過年度会計期間を取得します。
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新時に読み込み指定は行うのであればTrue</param>
        /// <returns>
        /// 見つかった過年度会計期間実体クラスのインスタンスを格納したリスト
        /// </returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Get, ErrCode = ErrCode + "060900")]
        public BusinessEntityWithLockResult<BEPastCompTerm> Get(int id, bool forUpdate)
        {
            // This result type also carries ExclusiveRecord, which is filled from the context at
            // the end.
            BusinessEntityWithLockResult<BEPastCompTerm> ret = new BusinessEntityWithLockResult<BEPastCompTerm>();

            BCPastCompTermMethodContext methodContext = new BCPastCompTermMethodContext(ret);
            methodContext.TargetId = id;
            methodContext.MethodCode = MethodCode_Get;

            // Locks are begun only when the caller reads the record in order to update it, and
            // they are begun before the existence check loads it.
            if (forUpdate)
            {
                methodContext.Constraints.Add(new ConstraintBeginAllLocks());
            }

            methodContext.Constraints.Add(new ConstraintExist(false,
                "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));

            // 業務相関チェックを行う
            ret = (BusinessEntityWithLockResult<BEPastCompTerm>)methodContext.CheckConstraints();

            // エラーが発生していたら、以下の業務フローは実行しない
            if (ret.Status == BusinessStatus.Error)
            {
                return ret;
            }

            // Source is the record the context loaded during the checks. ExclusiveRecord is
            // returned alongside it, and no Unlock call is made here.
            ret.Target = (BEPastCompTerm)methodContext.Source;
            ret.ExclusiveRecord = methodContext.ExclusiveRecord;

            return ret;
        }

        #endregion // Get

        #region Initialize

        /// <summary>
        /// 初期化を行います。初期化済みの場合は既存の過年度会計期間を返却します。
        /// </summary>
        /// <returns>
        /// 過年度会計期間実体クラスのインスタンスのリスト
        /// </returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + "703900")]
        public BusinessEntityResult<List<BEPastCompTerm>> Initialize()
        {
            BusinessEntityResult<List<BEPastCompTerm>> result =
                new BusinessEntityResult<List<BEPastCompTerm>>();

            BCPastCompTermMethodContext methodContext = new BCPastCompTermMethodContext(result);
            methodContext.MethodCode = MethodCode_Initialize;
            // All locks are taken before the stored terms are read, so the check for existing
            // terms and the inserts happen under the lock.
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            // 業務相関チェックを行う
            result = (BusinessEntityResult<List<BEPastCompTerm>>)methodContext.CheckConstraints();

            // エラーが発生していたら、以下の業務フローは実行しない
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            DAPastCompTerm diPastCompTerm = DAFactory.Instance.CreateDAPastCompTerm();

            // The query uses a newly constructed condition whose properties are left at their
            // defaults.
            List<BEPastCompTerm> termList = diPastCompTerm.SelectWrapper(new BEPastCompTermCondition());

            // If any terms already exist, they are returned as they are. The lock is released, and
            // company settings are neither read nor used on this path.
            if (termList != null && termList.Count > 0)
            {
                result.Target = termList;
                methodContext.Unlock();
                return result;
            }

            // 会社基本設定に変更がないかチェック
            if (!methodContext.RetrieveXComp())
            {
                return result;
            }

            BEXComp xComp = methodContext.XComp;

            // 1年前から4年前までの過年度会計期間を作成
            List<BEPastCompTerm> targetTermList = new List<BEPastCompTerm>();
            // Four terms are built from the company settings, one to four years back. Each has
            // dates stepped back from the current term by CreatePastCompTerm.
            targetTermList.Add(CreatePastCompTerm(YearBefore.Before1Year, xComp));
            targetTermList.Add(CreatePastCompTerm(YearBefore.Before2Year, xComp));
            targetTermList.Add(CreatePastCompTerm(YearBefore.Before3Year, xComp));
            targetTermList.Add(CreatePastCompTerm(YearBefore.Before4Year, xComp));

            List<BEPastCompTerm> retList = new List<BEPastCompTerm>();
            // Terms are inserted in the order Before1Year to Before4Year. The returned list holds
            // the entities that InsertWrapper gives back, in that same order.
            foreach (BEPastCompTerm beTerm in targetTermList)
            {
                try
                {
                    retList.Add(diPastCompTerm.InsertWrapper(beTerm));
                }
                catch (DuplicateKeyConstraintException ex)
                {
                    ConstraintUnique constraintWrapper = null;
                    // Only a duplicate on the YearBefore unique key becomes a business error with
                    // code 010. Any other duplicate-key constraint is rethrown.
                    switch (ex.Constraint)
                    {
                        case BCPastCompTerm.DbConstraints.UK_PastCompTerm_YearBefore:
                            constraintWrapper = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2(Info));
                            break;
                        default:
                            throw;
                    }
                    // The error result from SetConstraintError is returned at the first duplicate,
                    // and later terms are not inserted. No Unlock call is made on this path.
                    return (BusinessEntityResult<List<BEPastCompTerm>>)methodContext.SetConstraintError(constraintWrapper);
                }
            }

            result.Target = retList;
            methodContext.Unlock();
            return result;
        }

        #endregion // Initialize

        #endregion // 公開メソッド

        #region internalメソッド

        #region UpdateAnnual_Internal

        /// <summary>
        /// This is an explicit interface implementation, so it can be called only through
        /// IBCPastCompTermInternal. It moves every stored term back one year and makes the term
        /// described by beComp the new one-year-before term.
        /// </summary>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "951900")]
        BusinessEntityResult<List<BEPastCompTerm>> IBCPastCompTermInternal.UpdateAnnual_Internal(List<BEPastCompTerm> bePastCompTermList, BEXComp beComp)
        {
            BusinessEntityResult<List<BEPastCompTerm>> result = new BusinessEntityResult<List<BEPastCompTerm>>();

            BCPastCompTermMethodContext bcContext = new BCPastCompTermMethodContext(result);
            bcContext.Targets = bePastCompTermList;
            bcContext.MethodCode = MethodCode_UpdateAnnual;
            // Only the collection is checked. No locks or existence constraints are added, and
            // beComp is not checked here.
            bcContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEPastCompTerm>());

            // 業務相関チェックを行い、エラーが発生していたら、以下の業務フローは実行しない
            if (bcContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                // Returns the result object that was created above, not the one CheckConstraints
                // returned.
                return result;
            }

            // 更新後の過年度会計期間用リスト
            List<BEPastCompTerm> targetTermList = new List<BEPastCompTerm>();

            // 前期繰越用の実体を作成してリストに追加
            BEPastCompTerm beBefore1YearTerm = new BEPastCompTerm();
            // The new one-year-before term takes beComp's own StartDate and EndDate. Its twelve
            // rows are field-by-field copies of beComp.MonthRanges, so no BEMonthRange object is
            // shared with the settings.
            beBefore1YearTerm.YearBefore = YearBefore.Before1Year;
            beBefore1YearTerm.StartDate = beComp.Comp.StartDate;
            beBefore1YearTerm.EndDate = beComp.Comp.EndDate;
            beComp.MonthRanges.ForEach(
                beMonthRange =>
                {
                    BEPastMonthRange p = new BEPastMonthRange();
                    p.FromDate = beMonthRange.FromDate;
                    p.HalfMode = beMonthRange.HalfMode;
                    p.Month = beMonthRange.Month;
                    p.OrderNumber = beMonthRange.OrderNumber;
                    p.QuarterMode = beMonthRange.QuarterMode;
                    p.State = beMonthRange.State;
                    p.ToDate = beMonthRange.ToDate;

                    beBefore1YearTerm.PastMonthRangeList.Add(p);
                }
            );
            targetTermList.Add(beBefore1YearTerm);

            // 1年、2年、3年を1つずつずらしてリストに追加
            bePastCompTermList.ForEach(
                bePastCompTerm =>
                {
                    // Each entry is relabeled in place, so the caller's objects are changed.
                    // Before1Year becomes Before2Year, Before2Year becomes Before3Year, and
                    // Before3Year becomes Before4Year.
                    switch (bePastCompTerm.YearBefore)
                    {
                        case YearBefore.Before1Year:
                            bePastCompTerm.YearBefore = YearBefore.Before2Year;
                            break;
                        case YearBefore.Before2Year:
                            bePastCompTerm.YearBefore = YearBefore.Before3Year;
                            break;
                        case YearBefore.Before3Year:
                            bePastCompTerm.YearBefore = YearBefore.Before4Year;
                            break;
                        // A Before4Year entry, or any other value, leaves the lambda before it is
                        // added, so that term is not carried into the rebuilt list.
                        default:
                            return;
                    }
                    targetTermList.Add(bePastCompTerm);
                }
            );

            // 存在しない過年度会計期間は作成して補填
            if (!targetTermList.Exists(target => target.YearBefore == YearBefore.Before2Year))
            {
                // A missing Before2Year term is built one year back from beComp's term and then
                // relabeled. The two-, three- and four-year gaps are each filled from one year
                // fewer than their label, because beComp's own term is already the one-year-before
                // term.
                BEPastCompTerm bePastCompTerm = CreatePastCompTerm(YearBefore.Before1Year, beComp);
                bePastCompTerm.YearBefore = YearBefore.Before2Year;
                targetTermList.Add(bePastCompTerm);
            }
            // This runs after the Before2Year gap-filling, so each test sees the terms added by
            // the blocks before it.
            if (!targetTermList.Exists(target => target.YearBefore == YearBefore.Before3Year))
            {
                BEPastCompTerm bePastCompTerm = CreatePastCompTerm(YearBefore.Before2Year, beComp);
                bePastCompTerm.YearBefore = YearBefore.Before3Year;
                targetTermList.Add(bePastCompTerm);
            }
            if (!targetTermList.Exists(target => target.YearBefore == YearBefore.Before4Year))
            {
                BEPastCompTerm bePastCompTerm = CreatePastCompTerm(YearBefore.Before3Year, beComp);
                bePastCompTerm.YearBefore = YearBefore.Before4Year;
                targetTermList.Add(bePastCompTerm);
            }

            // BatchDelete runs before the inserts, so the rebuilt list replaces the stored terms
            // rather than being merged with them. Insertion follows list order: the new
            // Before1Year, then the shifted terms in input order, then any filled gaps.
            DAPastCompTerm daTerm = DAFactory.Instance.CreateDAPastCompTerm();

            // 全期間を削除して追加
            daTerm.BatchDelete();

            // 追加
            List<BEPastCompTerm> createdList = new List<BEPastCompTerm>();
            targetTermList.ForEach(target => createdList.Add(daTerm.InsertWrapper(target)));

            result.Target = createdList;

            return result;
        }

        #endregion // UpdateAnnual_Internal

        /// <summary>
        /// 年度に対応する過年度番号を返却します。
        /// </summary>
        /// <param name="yearBefore">年度</param>
        /// <returns>過年度番号</returns>
        private static int GetYearBeforeNumber(YearBefore yearBefore)
        {
            // Any YearBefore value outside the four listed cases maps to 0.
            int result = 0;

            switch (yearBefore)
            {
                case YearBefore.Before1Year:
                    result = 1;
                    break;
                case YearBefore.Before2Year:
                    result = 2;
                    break;
                case YearBefore.Before3Year:
                    result = 3;
                    break;
                case YearBefore.Before4Year:
                    result = 4;
                    break;
            }

            return result;
        }

        /// <summary>
        /// 会社設定情報から過年度会計期間の会計期間を取得します。
        /// </summary>
        /// <param name="yearBefore">過年度</param>
        /// <param name="beXComp">会社設定</param>
        /// <returns>入力会社基本設定から計算して求めた会計期間</returns>
        internal static int GetPastCompTermNumber(YearBefore yearBefore, BEXComp beXComp)
        {
            // The result is the company's current term number minus the years back. For example,
            // Comp.Number 5 with Before2Year gives 3, and a value that maps to 0 gives the current
            // number itself.
            return beXComp.Comp.Number - GetYearBeforeNumber(yearBefore);
        }

        /// <summary>
        /// 終了日から1年前の開始日を取得します。(2月29日は2月28日として処理する)
        /// </summary>
        /// <param name="endDate">終了日</param>
        /// <returns>1年前の日付</returns>
        private static IntDate GetStartDate(IntDate endDate)
        {
            // 入力値チェック
            if (!IntDate.Validate((int)endDate) || !EntityValidator.IsSafeYear(endDate.Year))
            {
                // An end date that fails validation, or whose year is outside the safe range,
                // gives an empty start date.
                return IntDate.Empty;
            }

            // The start is the day after the end date moved back one year; for example, an end of
            // March 31 gives a start of April 1 one year earlier.
            IntDate startDate = endDate.AddYears(-1).AddDays(1);
            // A February 28 end is treated as a month end. For example, an end of February 28 in
            // year Y+1 first gives February 29 of leap year Y as the start, which is then moved to
            // March 1.
            if (IntDate.IsLeapYear(startDate.Year) && startDate.Month == 2 && startDate.Day == 29)
            {
                startDate = startDate.AddDays(1);
            }

            // 扱える範囲外の年なら「開始日」 = IntDate.MinDate
            if (!EntityValidator.IsSafeYear(startDate.Year))
            {
                // A start date whose year falls outside the safe range is reported as
                // IntDate.MinDate, not as an empty date.
                return IntDate.MinDate;
            }

            return startDate;
        }

        /// <summary>
        /// 会計期間から過年度会計期間を作成します。
        /// </summary>
        /// <param name="yearBefore">過年度</param>
        /// <param name="beXComp">会社設定</param>
        /// <returns>過年度会計期間実体クラスのインスタンス</returns>
        private static BEPastCompTerm CreatePastCompTerm(YearBefore yearBefore, BEXComp beXComp)
        {
            BEPastCompTerm bePastCompTerm = new BEPastCompTerm();
            bePastCompTerm.YearBefore = yearBefore;

            // This gives the number of yearly steps back. A value that maps to 0 skips the loop
            // and keeps the current term's dates.
            int yearBeforeNumber = BCPastCompTerm.GetYearBeforeNumber(yearBefore);

            IntDate endDate = beXComp.Comp.EndDate;
            IntDate startDate = beXComp.Comp.StartDate;

            // Each pass ends the earlier term the day before the current start, then derives that
            // term's start from its end. For an April 1 to March 31 company term and two steps
            // back, the first pass gives March 31 of the prior year and April 1 a year before
            // that. The second pass repeats this from that April 1.
            for (int i = 0; i < yearBeforeNumber; i++)
            {
                // 終了日を確定
                endDate = startDate.AddDays(-1);
                // When the new end date's year is outside the safe range, both dates are emptied.
                // The start is then taken from GetStartDate of that empty end date.
                if (!EntityValidator.IsSafeYear(endDate.Year))
                {
                    endDate = IntDate.Empty;
                    startDate = IntDate.Empty;
                }

                // 開始日を確定
                startDate = BCPastCompTerm.GetStartDate(endDate);
            }

            // The month cycle below is generated from these dates. The dates must be assigned
            // before MonthRangeTool runs.
            bePastCompTerm.StartDate = startDate;
            bePastCompTerm.EndDate = endDate;

            // 月度を周期を作成 （中にいる BusinessEntityの不備対応で 12ヶ月分の要素は必ず入る仕様になっている）
            List<BEMonthRange> monthRanges = MonthRangeTool.GetInitialMonthRanges(bePastCompTerm.StartDate, bePastCompTerm.EndDate);

            // beXCompの月度範囲からbeを作り出し,年度を設定
            bePastCompTerm.PastMonthRangeList =
                monthRanges.ConvertAll<BEPastMonthRange>(
                    beMonthRange => new BEPastMonthRange
                    {
                        // 明細を作成
                        YearBefore = yearBefore,
                        Month = beMonthRange.Month,
                        FromDate = beMonthRange.FromDate,
                        ToDate = beMonthRange.ToDate,
                        QuarterMode = beMonthRange.QuarterMode,
                        HalfMode = beMonthRange.HalfMode,
                        State = beMonthRange.State,
                        OrderNumber = beMonthRange.OrderNumber,
                    }
                );

            // 各月度範囲は実体生成時に不要な内容とは空で初期化されているので
            // xComの過年度用情報をつめていく
            bool hasFoundLast = false;
            // The loop walks order numbers 1 to Count. Each generated row is paired with the
            // company's month range of the same order number. Enabled company rows set the dates
            // until one reaches the term's end date, and every row after that is cleared.
            for (int i = 0; i < bePastCompTerm.PastMonthRangeList.Count; i++)
            {
                int orderNumber = i + 1;
                BEPastMonthRange pmr = bePastCompTerm.PastMonthRangeList.Find(
                    target => target.OrderNumber == orderNumber);

                // The company rows are matched by order number only, so row n of the past term
                // follows row n of the current settings.
                BEMonthRange mr = beXComp.MonthRanges.Find(
                    target => target.OrderNumber == orderNumber);

                // 月だけは無条件にその年度に対応するものに置き換える
                pmr.Month = mr.Month;

                // 月度範囲の「終了日」を過年度会計期間の「終了日」で置き換える
                //  1.有効なら「終了日」、四半期区分、半期区分を月度範囲から取得する
                //  2.最後の月度範囲なら会計期間の最終日にあわせる
                //  3.「終了日」が2月末だったらうるう年に対応してあげる
                if (mr.State && hasFoundLast == false)
                {
                    // The company's row end is moved back by the number of years. For example,
                    // April 30 of year Y with two years back gives April 30 of year Y-2. A
                    // generated end that already equals the term's end is kept.
                    if (pmr.ToDate != endDate)
                    {
                        // 過年度を求める
                        pmr.ToDate = mr.ToDate.AddYears((-1) * yearBeforeNumber);
                    }

                    // 半期と四半期を入れる
                    pmr.QuarterMode = mr.QuarterMode;
                    pmr.HalfMode = mr.HalfMode;

                    // 日がうるう年に対応していないかもしれない
                    if (IntDate.IsLeapYear(pmr.ToDate.Year))
                    {
                        // The year shift keeps a February 28 row end on February 28, even when the
                        // target year is a leap year. If the term's end date falls on day 29, 30
                        // or 31, the row is extended to February 29. A term ending on the 20th
                        // keeps February 28.
                        if (pmr.ToDate.Month == 2)
                        {
                            if (pmr.ToDate.Day == 28 && endDate.Day > 28)
                            {
                                // うるう年対応
                                pmr.ToDate = pmr.ToDate.AddDays(1);
                            }
                        }
                    }

                    // 次の月度範囲の開始日を取得し、「終了日」の翌日を設定する
                    if (i < bePastCompTerm.PastMonthRangeList.Count - 1)
                    {
                        // The next row's start is set to the day after this row's end, so the
                        // generated rows stay contiguous. If this row turns out to be the last,
                        // the next row's date is cleared again by the branch below.
                        bePastCompTerm.PastMonthRangeList.Find(
                            target => target.OrderNumber == orderNumber + 1).FromDate = pmr.ToDate.AddDays(1);
                    }

                    // 会計期間の最終日に到達したら、以降は無効にするので、先にフラグを立てておく（入力された月度が飛び飛びにしてると想定外になります）
                    if (pmr.ToDate >= endDate)
                    {
                        // A row that reaches or passes the term's end is clamped to it. Every
                        // later row then falls into the clearing branch.
                        pmr.ToDate = endDate;
                        hasFoundLast = true;
                    }
                }
                else if (hasFoundLast == true)
                {
                    // 最後の月度範囲通過後なので全て無効化して入力しない
                    pmr.FromDate = IntDate.Empty;
                    // Rows after the last one get empty dates, no quarter or half, and a disabled
                    // state. Enabled company rows that come before the last row is found keep
                    // their generated values.
                    pmr.ToDate = IntDate.Empty;

                    // 四半期区分を「なし」
                    pmr.QuarterMode = QuarterMode.None;

                    // 半期区分を「なし」
                    pmr.HalfMode = HalfMode.None;


                    // 無効
                    pmr.State = false;
                }
            }

            return bePastCompTerm;
        }

        # region 内部制約クラス

        /// <summary>
        /// A Target that is not a BEPastCompTerm is skipped here, as in each constraint class
        /// below.
        /// </summary>
        private class ExceptionConstraintPastMonthRangeCount : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BEPastCompTerm bePastCompTerm = methodContext.Target as BEPastCompTerm;

                if (bePastCompTerm == null)
                {
                    return;
                }

                // Exactly 12 rows are required, whether or not each row is enabled.
                if (bePastCompTerm.PastMonthRangeList.Count != 12)
                {
                    throw new TormetoBCException("登録時は月度範囲を12件指定してください。", EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// Every pair of rows is compared. For order numbers 1, 2, 2, the exception is raised for 2
        /// when the second row is compared with the third.
        /// </summary>
        private class ExceptionConstraintPastMonthRangeOrderNumber : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BEPastCompTerm bePastCompTerm = methodContext.Target as BEPastCompTerm;

                if (bePastCompTerm == null)
                {
                    return;
                }

                List<BEPastMonthRange> sList = bePastCompTerm.PastMonthRangeList;

                for (int first = 0; first < sList.Count; first++)
                {
                    // 原則、無効な場合でも順序番号を入力させる
                    int orderNumber = sList[first].OrderNumber;

                    for (int second = first + 1; second < sList.Count; second++)
                    {
                        if (orderNumber == sList[second].OrderNumber)
                        {
                            throw new TormetoBCException(
                                string.Format("月度範囲の並び順 '{0}' は重複しています。", orderNumber),
                                EventLogEntryType.Warning);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rows are visited in order-number order. The enabled rows must form one unbroken block,
        /// with disabled rows only before or after it. Inside that block, each start must be the
        /// day after the previous end, and each start must not be later than its own end.
        /// </summary>
        private class ExceptionConstraintPastMonthRangeDateChain : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BEPastCompTerm bePastCompTerm = methodContext.Target as BEPastCompTerm;

                if (bePastCompTerm == null)
                {
                    return;
                }

                List<BEPastMonthRange> monthRanges = bePastCompTerm.PastMonthRangeList;
                bool hasFoundFirst = false;
                bool hasFoundLast = false;
                IntDate lastEndDate = IntDate.Empty;

                for (int i = 0; i < monthRanges.Count; i++)
                {
                    int sortNumber = i + 1;
                    BEPastMonthRange pmr = monthRanges.Find(
                        target => target.OrderNumber == sortNumber);

                    // 最初の有効な月度範囲を見つける
                    if (pmr.State && hasFoundFirst == false)
                    {
                        hasFoundFirst = true;
                    }
                    // 最初の無効な月度範囲を見つける
                    else if (pmr.State == false && hasFoundFirst == true && hasFoundLast == false)
                    {
                        hasFoundLast = true;
                        continue;
                    }
                    // 無効な月度範囲の後に再び有効な月度範囲がでてきたら間違い
                    else if (pmr.State == true && hasFoundLast == true)
                    {
                        throw new TormetoBCException("月度範囲の終了日と次の月度範囲の開始日が連続していません。", EventLogEntryType.Warning);
                    }
                    // 有効な月度範囲が見つからず、無効がだらだら続いてもそのまま続ける
                    else if (pmr.State == false && hasFoundFirst == false || pmr.State == false && hasFoundLast == true)
                    {
                        continue;
                    }

                    // チェック処理
                    if (lastEndDate == IntDate.Empty  // 開始日が空ならOK
                        || lastEndDate.AddDays(1) == pmr.FromDate) // 終了日の翌日が今回の開始日ならOK
                    {
                        if (pmr.FromDate <= pmr.ToDate) // 開始日より終了日が先ならOK
                        {
                            lastEndDate = pmr.ToDate; // チェック終了
                            continue;
                        }
                    }

                    // チェック失敗
                    throw new TormetoBCException("月度範囲の終了日と次の月度範囲の開始日が連続していません。", EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// Months must follow one another across all rows, enabled or not, wrapping from 12 to 1.
        /// For example, 4, 5, …, 12, 1, 2, 3 passes.
        /// </summary>
        private class ExceptionConstraintPastMonthRangeMonth : IBusinessConstraint
        {
            /// <summary>
            /// 次の月を返却します。
            /// </summary>
            /// <param name="month">現在の月</param>
            /// <returns>次の月</returns>
            private static int GetNextMonth(int month)
            {
                // A month outside 1 to 12 in the previous row raises ArgumentException here, not
                // the business exception.
                if (month < 1 || 12 < month)
                {
                    throw new ArgumentException("渡された月度が範囲外です。");
                }


                if (month == 12)
                {
                    return 1;
                }
                else
                {
                    return (month + 1);
                }
            }

            public void Check(BCMethodContext methodContext)
            {
                BEPastCompTerm bePastCompTerm = methodContext.Target as BEPastCompTerm;

                if (bePastCompTerm == null)
                {
                    return;
                }

                List<BEPastMonthRange> monthRanges = bePastCompTerm.PastMonthRangeList;
                int lastMonth = 0;
                for (int i = 0; i < monthRanges.Count; i++)
                {
                    int sortNumber = i + 1;
                    BEPastMonthRange pmr = monthRanges.Find(
                        target => target.OrderNumber == sortNumber);

                    // The first row fixes the starting month, and every later row must be the next
                    // month after the one before it.
                    if (i == 0 || pmr.Month == BCPastCompTerm.ExceptionConstraintPastMonthRangeMonth.GetNextMonth(lastMonth))
                    {
                        lastMonth = pmr.Month;
                    }
                    else
                    {
                        throw new TormetoBCException("月度範囲の月度が連続していません。", EventLogEntryType.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Only enabled rows are checked. Each one needs a quarter, and from one enabled row to the
        /// next the quarter may stay the same or advance by one. For example, First, First, Second
        /// passes, while First, Third fails.
        /// </summary>
        private class ExceptionConstraintPastMonthRangeQuarterMode : IBusinessConstraint
        {
            private const string ErrorMessage = "月度範囲の四半期が連続していません。";

            /// <summary>
            /// 次の四半期を返却します。
            /// </summary>
            /// <param name="mode">現在の四半期</param>
            /// <returns>次の四半期</returns>
            private static QuarterMode GetNextMode(QuarterMode mode)
            {
                switch (mode)
                {
                    case QuarterMode.First:
                        return QuarterMode.Second;
                    case QuarterMode.Second:
                        return QuarterMode.Third;
                    case QuarterMode.Third:
                        return QuarterMode.Fourth;
                    default:
                        return QuarterMode.None;
                }
            }

            /// <summary>
            /// Fourth is handled first because GetNextMode maps it to None. After Fourth, only
            /// Fourth is accepted.
            /// </summary>
            private static bool CheckNextMode(QuarterMode last, QuarterMode next)
            {
                // 最終四半期の場合は比較元と比較先が同じ場合のみOK
                if (last == QuarterMode.Fourth)
                {
                    return last == next;
                }

                // 次の四半期が比較もとと同じか次期であればOK
                if (last == next || BCPastCompTerm.ExceptionConstraintPastMonthRangeQuarterMode.GetNextMode(last) == next)
                {
                    return true;
                }

                return false;
            }

            public void Check(BCMethodContext methodContext)
            {
                BEPastCompTerm bePastCompTerm = methodContext.Target as BEPastCompTerm;

                if (bePastCompTerm == null)
                {
                    return;
                }

                List<BEPastMonthRange> monthRanges = bePastCompTerm.PastMonthRangeList;
                bool hasFound = false;
                QuarterMode lastQuarterMode = QuarterMode.None;

                for (int i = 0; i < monthRanges.Count; i++)
                {
                    int sortNumber = i + 1;
                    BEPastMonthRange pmr = monthRanges.Find(
                        target => target.OrderNumber == sortNumber);

                    // 有効な列を調査
                    if (pmr.State)
                    {
                        if (pmr.QuarterMode == QuarterMode.None)
                        {
                            throw new TormetoBCException(BCPastCompTerm.ExceptionConstraintPastMonthRangeQuarterMode.ErrorMessage, EventLogEntryType.Warning);
                        }

                        // 最初の列の場合は値を記録して終了
                        if (!hasFound)
                        {
                            hasFound = true;
                            lastQuarterMode = pmr.QuarterMode;
                            continue;
                        }

                        // 2つ目以降の場合は次の期間かどうかチェック
                        if (!CheckNextMode(lastQuarterMode, pmr.QuarterMode))
                        {
                            throw new TormetoBCException(BCPastCompTerm.ExceptionConstraintPastMonthRangeQuarterMode.ErrorMessage, EventLogEntryType.Warning);
                        }

                        lastQuarterMode = pmr.QuarterMode;
                    }
                }
            }
        }

        //// MEMO: 月度が期首の月と期末の月を含まないとNG
        private sealed class ExceptionConstraintPastMonthRange : IBusinessConstraint
        {
            private const string ErrorMessageFirstLine = "{0}月度の内容に誤りがあります。";
            private const string ErrorMessageSecondLine = "開始日の月または終了日の月を月度に指定してください。";

            /// <summary>
            /// Each enabled row's month must be the month of its start or of its end. For example,
            /// month 4 with a range from March 21 to April 20 passes, while month 5 with the same
            /// range fails.
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BEPastCompTerm bePastCompTerm = methodContext.Target as BEPastCompTerm;

                if (bePastCompTerm == null)
                {
                    return;
                }

                List<BEPastMonthRange> monthRanges = bePastCompTerm.PastMonthRangeList.FindAll(
                    target => target.State == true);

                foreach (BEPastMonthRange pmr in monthRanges)
                {
                    if (pmr.Month != pmr.FromDate.Month && pmr.Month != pmr.ToDate.Month)
                    {
                        // The message is two lines joined by Environment.NewLine, with the row's
                        // month inserted at {0}.
                        throw new TormetoBCException(
                            string.Format(ErrorMessageFirstLine + Environment.NewLine + ErrorMessageSecondLine, pmr.Month),
                            EventLogEntryType.Warning);
                    }

                }
            }
        }
        //// MEMO: 月度の開始日と終了日は3ヶ月以上にまたがると駄目
        private sealed class ExceptionConstraintPastMonthRangeThreeMonths : IBusinessConstraint
        {
            private const string ErrorMessageFirstLine = "{0}月度の内容に誤りがあります。";
            private const string ErrorMessageSecondLine = "開始日の月と終了日の月が3か月以上にまたがることはできません。";

            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BEPastCompTerm bePastCompTerm = methodContext.Target as BEPastCompTerm;

                if (bePastCompTerm == null)
                {
                    return;
                }

                List<BEPastMonthRange> monthRanges = bePastCompTerm.PastMonthRangeList.FindAll(
                    target => target.State == true);

                foreach (BEPastMonthRange pmr in monthRanges)
                {
                    // 開始日の2か月後の月の1日を求める
                    IntDate destinationDate = pmr.FromDate.AddMonths(2);
                    // This is the first day of the month two months after the start, and the end
                    // must fall before it. For example, a March 21 start gives May 1, so April 30
                    // passes and May 1 fails; a range can touch at most two calendar months.
                    destinationDate = new IntDate(new DateTime(destinationDate.Year, destinationDate.Month, 1));

                    // 終了日が範囲外ならエラー
                    if (pmr.ToDate >= destinationDate)
                    {
                        throw new TormetoBCException(
                             string.Format(ErrorMessageFirstLine + Environment.NewLine + ErrorMessageSecondLine, pmr.Month),
                             EventLogEntryType.Warning);
                    }
                }

            }
        }

        //// MEMO: 最初の月度が期首日と、最後の月度が期末日と一致していなければならない
        private sealed class ExceptionConstraintPastMonthRangeDate : IBusinessConstraint
        {
            /// <summary>
            /// The company wording is substituted once, when the type is initialized, and the
            /// result is reused for every check.
            /// </summary>
            private static readonly string ErrorMessage = Organization.ReplaceCompanyText("月度範囲の最初の開始日・最後の終了日が会社基本情報の期首日・期末日と一致していません。");

            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BEPastCompTerm bePastCompTerm = methodContext.Target as BEPastCompTerm;

                if (bePastCompTerm == null)
                {
                    return;
                }

                // Only enabled rows count. The earliest start and the latest end are compared with
                // the term's StartDate and EndDate, and with no enabled rows nothing is checked.
                List<BEPastMonthRange> monthRanges = bePastCompTerm.PastMonthRangeList.FindAll(
                    target => target.State == true);

                // 開始日が最も若い物を抽出
                BEPastMonthRange firstMonthRange = null;
                foreach (BEPastMonthRange monthRange in monthRanges)
                {
                    // The comparison is strict, so when two starts are equal the row found first
                    // is kept.
                    if (firstMonthRange == null || monthRange.FromDate < firstMonthRange.FromDate)
                    {
                        firstMonthRange = monthRange;
                    }
                }

                if (firstMonthRange == null)
                {
                    return;
                }

                // 最初の月度の開始日が期首日と異なっている場合はエラー
                if (firstMonthRange.FromDate != bePastCompTerm.StartDate)
                {
                    throw new TormetoBCException(
                        ErrorMessage,
                        EventLogEntryType.Warning);
                }

                // 終了日が最も遅い物を抽出
                BEPastMonthRange lastMonthRange = null;
                foreach (BEPastMonthRange monthRange in monthRanges)
                {
                    // The comparison is strict, so when two ends are equal the row found first is
                    // kept.
                    if (lastMonthRange == null || monthRange.ToDate > lastMonthRange.ToDate)
                    {
                        lastMonthRange = monthRange;
                    }
                }

                if (lastMonthRange == null)
                {
                    return;
                }

                // 最後の月度の終了日が期末と異なる場合はエラー
                if (lastMonthRange.ToDate != bePastCompTerm.EndDate)
                {
                    throw new TormetoBCException(
                        ErrorMessage,
                        EventLogEntryType.Warning);
                }
            }
        }

        #endregion // 内部制約クラス

        #endregion // internalメソッド

        #region DbConstraints

        /// <summary>
        /// いろいろな制約を宣言するためのクラスです。
        /// </summary>
        internal static class DbConstraints
        {
            /// <summary>主キー制約</summary>
            public const string PK_PastCompTerm = "PK_PastCompTerm";

            /// <summary>
            /// ユニーク制約
            /// </summary>
            public const string UK_PastCompTerm_YearBefore = "UK_PastCompTerm_YearBefore";
        }

        #endregion // DbConstraints
    }
}
