/*
 * Builds a two-column break-even statement and finds which business units have data for it.
 * CalculateOutput refreshes local master caches, loads company data and runs constraint checks. It
 * then fills seven per-category account lists held in instance fields, once for calculation type 1
 * and once for type 2, from budget totals or balance calculations. Next it may drop zero rows,
 * copy one column into a Simulation column, and fold the lists into a nested row tree with
 * subtotals and a contribution margin. FindOutputCandidate runs a lighter setup and keeps, for
 * either calculation type, the requested units that have balances or budgets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 損益分岐点計算書のビジネスコンポーネントです。
    /// </summary>
    [ExceptionContext(BCBreakEvenPoint.Name, BCBreakEvenPoint.Code, ServerLayerType.BusinessComponent)]
    [SessionContext(SessionMode.None)]
    [LoggingContext]
    public class BCBreakEvenPoint : ContextBoundObject, IBCBreakEvenPoint
    {
        #region Constants

        /// <summary>
        /// このコンポーネントの名前
        /// </summary>
        internal const string Name = "損益分岐点計算書";

        /// <summary>
        /// このコンポーネントの短縮名
        /// </summary>
        internal const string Code = "BCBEP";

        /// <summary>
        /// 例外識別番号
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// 計算メソッドの識別コード
        /// </summary>
        internal const string MethodCode_CalculateOutput = Code + "080";

        /// <summary>
        /// 出力候補検索メソッドの識別コード
        /// </summary>
        internal const string MethodCode_FindOutputCandidate = Code + "450";

        #endregion

        #region Private メンバ変数

        /// <summary>
        /// Per-category account entries shared by the calculation helpers. CalculateOutput replaces
        /// all seven with new lists at its start. SetCalculatedBudget and SetCalculatedZan route
        /// accounts into them through SetMoney, Remove0YenKmk and CopyMoney adjust them in place,
        /// and CreateBreakEvenPointList reads them to build the result. Each entry holds one
        /// account id plus an item whose Money1 belongs to calculation type 1 and Money2 to type 2.
        /// Because they are rebuilt per call, their contents only reflect the latest
        /// CalculateOutput run.
        /// </summary>
        private List<BEBreakEvenPointKmk> m_SalesList;
        private List<BEBreakEvenPointKmk> m_VariableCost_CostOfSales;
        private List<BEBreakEvenPointKmk> m_VariableCost_SalesExpense;
        private List<BEBreakEvenPointKmk> m_FixedCost_CostOfSales;
        private List<BEBreakEvenPointKmk> m_FixedCost_SalesExpense;
        private List<BEBreakEvenPointKmk> m_FixedCost_NonOperatingIncome;
        private List<BEBreakEvenPointKmk> m_FixedCost_NonOperatingExpense;

        #endregion

        #region IBCBreakEvenPoint メンバ

        /// <summary>
        /// 損益分岐点計算書の計算処理を実行します。
        /// </summary>
        /// <param name="beCondition">共通条件</param>
        /// <param name="isOmitKmk">科目を省略するかどうかを表す値(True:省略する、False:省略しない)</param>
        /// <returns>計算の結果と実行の結果</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        public BusinessEntityResult<List<BEBreakEvenPoint>> CalculateOutput(BEAccCondition beCondition, bool isOmitKmk)
        {
            // This object is what the early exits return; cache and company-data failures copy
            // their error code, message and inner result onto it before returning.
            BusinessEntityResult<List<BEBreakEvenPoint>> entityResult = new BusinessEntityResult<List<BEBreakEvenPoint>>();
            // The lists are recreated rather than cleared, so entries left from a previous call
            // cannot leak into this call's Type1 and Type2 passes.
            m_SalesList = new List<BEBreakEvenPointKmk>();
            m_VariableCost_CostOfSales = new List<BEBreakEvenPointKmk>();
            m_VariableCost_SalesExpense = new List<BEBreakEvenPointKmk>();
            m_FixedCost_CostOfSales = new List<BEBreakEvenPointKmk>();
            m_FixedCost_SalesExpense = new List<BEBreakEvenPointKmk>();
            m_FixedCost_NonOperatingIncome = new List<BEBreakEvenPointKmk>();
            m_FixedCost_NonOperatingExpense = new List<BEBreakEvenPointKmk>();
            // Stays null unless a side uses CumulativeMonth and a prior-year term is found; with
            // null, CreateBreakEvenPointKmkList skips the cumulative side, leaving that column
            // without amounts instead of raising an error.
            List<BEPastMonthRange> pastMonthRange = null;

            #region マスタローカライズ

            // Account, unit and unit-group masters are synchronised into local caches before
            // anything reads them. On failure the method returns at once with the cacher's error
            // details, and no constraint check or calculation runs.
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());

            if (!syncCacher.SyncCacheLocalMasters())
            {
                entityResult.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                entityResult.InnerResult = syncCacher.Result;
                return entityResult;
            }

            #endregion

            // The method context wraps entityResult and carries the condition and method code;
            // RetrieveXComp fills company data into it, and later steps read XComp (month ranges,
            // company record) and KmkList from this context.
            BCBreakEvenPointMethodContext methodContext = new BCBreakEvenPointMethodContext(entityResult);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_CalculateOutput;

            #region 抽出

            // 会社情報取得
            if (!methodContext.RetrieveXComp())
            {
                entityResult.SetErrorInfo(methodContext.BusinessResult.ErrorCode.Substring(8), methodContext.BusinessResult.ErrorMessage);
                entityResult.InnerResult = methodContext.BusinessResult;
                return entityResult;
            }

            #endregion

            #region チェック

            // 制約チェックを追加
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // The condition's own break-even validation is wrapped as a delegate constraint so it
            // is evaluated inside CheckConstraints together with the other checks instead of
            // separately.
            methodContext.Constraints.Add(new ExceptionConstraintCondition(delegate()
            {
                return beCondition.Validate_BreakEvenPoint(false);
            }));

            // The following constraints cover the unit and unit-group references in the condition,
            // master locks on the break-even account settings, unit locks, unit management mode,
            // unit consistency and unit-group entries; this method only reacts to the combined
            // status they produce.
            methodContext.Constraints.Add(new BusinessComponent.Constraints.ConstraintExsistRefMasterCondition(BusinessComponent.Constraints.ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, BusinessComponent.Constraints.ConstraintExsistRefMasterCondition.ConditionType.Condition));

            methodContext.Constraints.Add(new BusinessComponent.Constraints.ConstraintRefMasterLock(BusinessComponent.Constraints.ConstraintRefMasterLock.CheckEntityType.KmkBreakEvenPoint, BusinessComponent.Constraints.ConstraintRefMasterLock.MessageType.Calc));

            methodContext.Constraints.Add(new BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster(BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster.EntityType.Condition));

            methodContext.Constraints.Add(new BusinessComponent.Constraints.ConstraintRefMasterLockBuBuManageMode(BusinessComponent.Constraints.ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.ALLorPL));

            methodContext.Constraints.Add(new BusinessComponent.Constraints.ConstraintBuConsistency(BusinessComponent.Constraints.ConstraintBuConsistency.CheckBuManageType.None, BusinessComponent.Constraints.ConstraintBuConsistency.EntityType.Condition));

            methodContext.Constraints.Add(new BusinessComponent.Constraints.ConstraintBuGroupEntryNotExists());

            // CheckConstraints returns the result object used from here on, replacing the one
            // created above; an error status ends the method before past-term lookup or
            // calculation, so Target stays unset.
            entityResult = methodContext.CheckConstraints();

            // チェックNG
            if (entityResult.Status == BusinessStatus.Error)
            {
                return entityResult;
            }

            #endregion

            #region 過年度取得

            // The previous-year term is fetched only when at least one side is CumulativeMonth,
            // because only that case maps the requested months onto prior-year month ranges.
            if (beCondition.CalculationType1 == CalculationType.CumulativeMonth ||
                beCondition.CalculationType2 == CalculationType.CumulativeMonth)
            {
                TORMETO.Acc.BusinessEntity.BEPastCompTermCondition condition = new BEPastCompTermCondition();
                condition.YearBefore = YearBefore.Before1Year;
                // A failure in the past-term lookup stops the whole calculation and returns that
                // lookup's error code, message and inner result.
                var pastCompTermResultEntity = BCFactory.Instance.CreateBCPastCompTerm().Find(condition);
                if (pastCompTermResultEntity.Status == BusinessStatus.Error)
                {
                    entityResult.SetErrorInfo(pastCompTermResultEntity.ErrorCode.Substring(8), pastCompTermResultEntity.ErrorMessage);
                    entityResult.InnerResult = pastCompTermResultEntity;
                    return entityResult;
                }
                // The first returned term supplies the month ranges; a null or empty target leaves
                // pastMonthRange null, so the cumulative side quietly produces no amounts.
                if (pastCompTermResultEntity.Target != null && pastCompTermResultEntity.Target.Count > 0)
                {
                    pastMonthRange = pastCompTermResultEntity.Target[0].PastMonthRangeList;
                }
            }

            #endregion

            #region 科目ソート

            // Accounts are sorted by code using the database's collation. SetMoney appends entries
            // in KmkList order, so every category list, and therefore every account row in the
            // output, follows this code order.
            DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(String.Empty).BusinessValue;
            methodContext.KmkList.Sort(delegate(BEKmk kmk1, BEKmk kmk2) { return StringTool.Compare(kmk1.Code, kmk2.Code, collationType); });

            #endregion

            #region 計算

            // Type1
            CreateBreakEvenPointKmkList(beCondition.CalculationType1, beCondition, methodContext.XComp, pastMonthRange, methodContext.KmkList, true);
            // Type2
            CreateBreakEvenPointKmkList(beCondition.CalculationType2, beCondition, methodContext.XComp, pastMonthRange, methodContext.KmkList, false);

            // Zero rows are removed only when zero-yen accounts are not requested, and before
            // CopyMoney runs. A Simulation column is still zero at this point, so on a simulation
            // report only the calculated side decides whether an account is kept.
            if (!beCondition.OtherCondition.Is0Yen)
            {
                // 0円科目削除
                Remove0YenKmk();
            }

            // シミュレート区分
            bool isSimulation = false;
            // A Simulation side is never calculated by CreateBreakEvenPointKmkList, so its column
            // is filled from the other side; isSimulation also changes how CreateBreakEvenPoint
            // builds child rows and empty sections.
            if (beCondition.CalculationType1 == CalculationType.Simulation ||
                beCondition.CalculationType2 == CalculationType.Simulation)
            {
                // 金額コピー
                CopyMoney(beCondition.CalculationType1, beCondition.CalculationType2);
                isSimulation = true;
            }

            #endregion

            #region 結果

            // Maps each account id to its debit/credit mode for netting in CreateTotalRow;
            // ToDictionary throws if two accounts in KmkList share an Id.
            Dictionary<int, DrCrMode> drcrModeDictionary = methodContext.KmkList.ToDictionary(kmk => kmk.Id, kmk => kmk.DrCrMode);
            // The row tree is built from the filled category lists; the company's default account
            // attribute pattern selects label wording through ItemNames, and some labels also
            // steer the subtotal arithmetic.
            entityResult.Target = CreateBreakEvenPointList(isOmitKmk, drcrModeDictionary, isSimulation, beCondition.OtherCondition.IsIncludeOtherIncome, methodContext.XComp.Comp.DefaultKmkAttributePattern);
            
            #endregion

            return entityResult;
        }

        /// <summary>
        /// 出力指示の出力候補情報を最新の状態で検索して返します。
        /// </summary>
        /// <param name="beCondition">共通条件</param>
        /// <param name="buOutputCondition">出力指示</param>
        /// <returns>計算の結果と実行の結果</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition)
        {
            // Candidates from both calculation types accumulate in this one list, which
            // CreateOutputCandidateListCore keeps free of duplicate unit entries.
            BusinessEntityResult<List<BEOutputCandidate>> entityResult = new BusinessEntityResult<List<BEOutputCandidate>>();
            List<BEOutputCandidate> outputCandidateList = new List<BEOutputCandidate>();

            #region マスタローカライズ

            // Only unit-group masters are synchronised here, since candidate selection expands
            // groups but reads no account settings.
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());

            if (!syncCacher.SyncCacheLocalMasters())
            {
                entityResult.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                entityResult.InnerResult = syncCacher.Result;
                return entityResult;
            }

            #endregion

            // Unlike CalculateOutput, constraints run before company data is loaded, and the set
            // is smaller: condition presence, presence and spec of the output instruction, and the
            // break-even validation of the condition.
            BCBreakEvenPointMethodContext methodContext = new BCBreakEvenPointMethodContext(entityResult);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_CalculateOutput;

            #region チェック

            // 制約チェックを追加
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition));
            methodContext.Constraints.Add(new ExceptionConstraintCondition(delegate()
            {
                return beCondition.Validate_BreakEvenPoint(false);
            }));
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));

            // 制約チェック
            entityResult = methodContext.CheckConstraints();

            // チェックNG
            if (entityResult.Status == BusinessStatus.Error)
            {
                return entityResult;
            }

            #endregion

            #region 抽出

            // 会社情報取得
            if (!methodContext.RetrieveXComp())
            {
                entityResult.SetErrorInfo(methodContext.BusinessResult.ErrorCode.Substring(8), methodContext.BusinessResult.ErrorMessage);
                entityResult.InnerResult = methodContext.BusinessResult;
                return entityResult;
            }

            #endregion

            #region 過年度情報取得

            // Null unless a side is CumulativeMonth and a matching prior-year term exists; with
            // null, CreateOutputCandidateList adds no candidates for the cumulative side.
            List<BEPastMonthRange> pastMonthRange = null;

            if (beCondition.CalculationType1 == CalculationType.CumulativeMonth || 
                beCondition.CalculationType2 == CalculationType.CumulativeMonth)
            {
                TORMETO.Acc.BusinessEntity.BEPastCompTermCondition pastCompTermCondition = new BEPastCompTermCondition();
                pastCompTermCondition.YearBefore = YearBefore.Before1Year;
                var pastCompTermResultEntity = BCFactory.Instance.CreateBCPastCompTerm().Find(pastCompTermCondition);
                if (pastCompTermResultEntity.Status == BusinessStatus.Error)
                {
                    entityResult.SetErrorInfo(pastCompTermResultEntity.ErrorCode.Substring(8), pastCompTermResultEntity.ErrorMessage);
                    entityResult.InnerResult = pastCompTermResultEntity;
                    return entityResult;
                }
                // Here the term is chosen by matching YearBefore.Before1Year rather than by taking
                // the first element; when no term matches, pastMonthRange stays null.
                BEPastCompTerm pastCompTerm = pastCompTermResultEntity.Target.Find(target => target.YearBefore == YearBefore.Before1Year);
                if (pastCompTerm != null)
                {
                    pastMonthRange = pastCompTerm.PastMonthRangeList;
                }
            }

            #endregion

            #region 出力候補作成

            // Type1 and Type2 each add the units that have data for them, so the final list is the
            // union. A Simulation side runs no existence check and adds every listed unit that
            // passes the group checks.
            CreateOutputCandidateList(outputCandidateList, buOutputCondition, beCondition, beCondition.CalculationType1, methodContext.XComp, pastMonthRange);
            CreateOutputCandidateList(outputCandidateList, buOutputCondition, beCondition, beCondition.CalculationType2, methodContext.XComp, pastMonthRange);

            #endregion

            #region 結果

            entityResult.Target = outputCandidateList;

            #endregion

            return entityResult;
        }

        #endregion

        #region 計算

        /// <summary>
        /// 科目紐付きリストを作成します。
        /// </summary>
        /// <param name="calculationType">計算区分</param>
        /// <param name="beCondition">共通条件</param>
        /// <param name="beXComp">BEXComp</param>
        /// <param name="pastMonthRangeList">過年度月範囲情報リスト</param>
        /// <param name="kmkList">科目一覧</param>
        /// <param name="isCalcType1">呼出し元が1かどうか。</param>
        private void CreateBreakEvenPointKmkList(CalculationType calculationType, BEAccCondition beCondition, BEXComp beXComp, List<BEPastMonthRange> pastMonthRangeList, List<BEKmk> kmkList, bool isCalcType1)
        {
            // Only one of the budget or balance results is used per call, depending on the branch
            // the calculation type selects.
            BusinessEntityResult<Dictionary<int, Decimal>> budgetResult = null;
            BusinessEntityResult<List<BEZanCalc>> zanCalcResult = null;
            PeriodDate calclatedDate = null;

            // The calculation type picks the data source: any BudgetN reads budget totals of that
            // budget type, Month reads current-year balances, CumulativeMonth reads prior-year
            // balances over the matching months, and None, Simulation or any other value adds
            // nothing, so that column gets no entries from this pass.
            switch (calculationType)
            {
                case CalculationType.Budget1:
                case CalculationType.Budget2:
                case CalculationType.Budget3:
                case CalculationType.Budget4:
                case CalculationType.Budget5:
                case CalculationType.Budget6:
                case CalculationType.Budget7:
                case CalculationType.Budget8:
                case CalculationType.Budget9:
                case CalculationType.Budget10:
                case CalculationType.Budget11:
                case CalculationType.Budget12:
                case CalculationType.Budget13:
                case CalculationType.Budget14:
                case CalculationType.Budget15:
                case CalculationType.Budget16:
                case CalculationType.Budget17:
                case CalculationType.Budget18:
                case CalculationType.Budget19:
                case CalculationType.Budget20:
                case CalculationType.Budget21:
                case CalculationType.Budget22:
                case CalculationType.Budget23:
                case CalculationType.Budget24:
                case CalculationType.Budget25:
                case CalculationType.Budget26:
                case CalculationType.Budget27:
                case CalculationType.Budget28:
                case CalculationType.Budget29:
                case CalculationType.Budget30:
                    // The requested dates are first snapped to accounting months; for budgets they
                    // come back as year*10000 + month*100 values, which GetBudget passes on
                    // unchanged.
                    calclatedDate = FormatCalcDate(calculationType, beXComp.MonthRanges, null, beCondition.CalcDateFrom, beCondition.CalcDateTo);
                    budgetResult = GetBudget(calculationType, calclatedDate.DateFrom, calclatedDate.DateTo, beCondition.BuCondition);
                    // isCalcType1 decides whether each account's amount lands in Money1 or Money2;
                    // the budget dictionary is keyed by account id.
                    SetCalculatedBudget(budgetResult.Target, kmkList, isCalcType1);
                    break;
                case CalculationType.Month:
                    // Month balances cover whole accounting periods from the start of the period
                    // holding CalcDateFrom to the end of the period holding CalcDateTo, read for
                    // the current year.
                    calclatedDate = FormatCalcDate(calculationType, beXComp.MonthRanges, null, beCondition.CalcDateFrom, beCondition.CalcDateTo);
                    zanCalcResult = GetZanCalc(beCondition, beXComp.Comp, calclatedDate.DateFrom, calclatedDate.DateTo, YearBefore.Current);
                    SetCalculatedZan(zanCalcResult.Target, kmkList, isCalcType1);
                    break;
                case CalculationType.CumulativeMonth:
                    // Without prior-year month ranges there is nothing to map the months onto, so
                    // the cumulative side is skipped and its column stays unset for every account.
                    if (pastMonthRangeList == null)
                    {
                        break;
                    }
                    calclatedDate = FormatCalcDate(calculationType, beXComp.MonthRanges, pastMonthRangeList, beCondition.CalcDateFrom, beCondition.CalcDateTo);
                    // The prior-year dates are paired with YearBefore.Before1Year so the balance
                    // calculation reads the previous term rather than the current one.
                    zanCalcResult = GetZanCalc(beCondition, beXComp.Comp, calclatedDate.DateFrom, calclatedDate.DateTo, YearBefore.Before1Year);
                    SetCalculatedZan(zanCalcResult.Target, kmkList, isCalcType1);
                    break;
                case CalculationType.None:
                case CalculationType.Simulation:
                default:
                    break;
            }
        }

        /// <summary>
        /// 計算日を範囲情報に沿った期の開始日・月末日にフォーマットします。
        /// </summary>
        /// <param name="calculationType">計算区分</param>
        /// <param name="currentMonthRangeList">月範囲情報リスト</param>
        /// <param name="pastMonthRangeList">過年度月範囲情報リスト</param>
        /// <param name="dateFrom">取得開始日</param>
        /// <param name="dateTo">取得終了日</param>
        /// <returns>フォーマットされた日付</returns>
        private PeriodDate FormatCalcDate(CalculationType calculationType, List<BEMonthRange> currentMonthRangeList, List<BEPastMonthRange> pastMonthRangeList, IntDate dateFrom, IntDate dateTo)
        {
            // Calculation types outside the three branches below return this PeriodDate with no
            // dates assigned.
            PeriodDate calclatedDate = new PeriodDate();

            // The current-year month ranges always locate which accounting month holds each end
            // date; those month numbers are then resolved against the current ranges for budgets
            // and Month, or against the prior-year ranges for CumulativeMonth.
            int currentMinMonth = MonthRangeTool.GetContainMonth(currentMonthRangeList, dateFrom);
            int currentMaxMonth = MonthRangeTool.GetContainMonth(currentMonthRangeList, dateTo);
            switch (calculationType)
            {
                case CalculationType.Budget1:
                case CalculationType.Budget2:
                case CalculationType.Budget3:
                case CalculationType.Budget4:
                case CalculationType.Budget5:
                case CalculationType.Budget6:
                case CalculationType.Budget7:
                case CalculationType.Budget8:
                case CalculationType.Budget9:
                case CalculationType.Budget10:
                case CalculationType.Budget11:
                case CalculationType.Budget12:
                case CalculationType.Budget13:
                case CalculationType.Budget14:
                case CalculationType.Budget15:
                case CalculationType.Budget16:
                case CalculationType.Budget17:
                case CalculationType.Budget18:
                case CalculationType.Budget19:
                case CalculationType.Budget20:
                case CalculationType.Budget21:
                case CalculationType.Budget22:
                case CalculationType.Budget23:
                case CalculationType.Budget24:
                case CalculationType.Budget25:
                case CalculationType.Budget26:
                case CalculationType.Budget27:
                case CalculationType.Budget28:
                case CalculationType.Budget29:
                case CalculationType.Budget30:
                    BEMonthRange calclatedMonthRangeFrom = MonthRangeTool.GetMonthRangeObject(currentMonthRangeList, currentMinMonth);
                    BEMonthRange calclatedMonthRangeTo = MonthRangeTool.GetMonthRangeObject(currentMonthRangeList, currentMaxMonth);
                    // Budget ends are encoded as year*10000 + month*100 with a zero day part: a
                    // month range of year Y and month 4 gives Y*10000 + 400, so the budget query
                    // works per month, not per day.
                    calclatedDate.DateFrom = calclatedMonthRangeFrom.Year * 10000 + calclatedMonthRangeFrom.Month * 100;
                    calclatedDate.DateTo = calclatedMonthRangeTo.Year * 10000 + calclatedMonthRangeTo.Month * 100;
                    break;
                case CalculationType.Month:
                    // The start comes from the period holding dateFrom and the end from the period
                    // holding dateTo, so a range that starts or ends mid-period is widened to
                    // whole periods.
                    calclatedDate.DateFrom = MonthRangeTool.GetContainPeriod(currentMonthRangeList, currentMinMonth).DateFrom;
                    calclatedDate.DateTo = MonthRangeTool.GetContainPeriod(currentMonthRangeList, currentMaxMonth).DateTo;
                    break;
                case CalculationType.CumulativeMonth:
                    // The same month numbers are looked up in the previous term's ranges: if the
                    // dates fall in this term's third and fifth months, the previous term's third
                    // and fifth months are used, again encoded as year*10000 + month*100.
                    BEPastMonthRange pastMinMonth = MonthRangeTool.GetMonthRangeObject(pastMonthRangeList, currentMinMonth);
                    BEPastMonthRange pastMaxMonth = MonthRangeTool.GetMonthRangeObject(pastMonthRangeList, currentMaxMonth);
                    calclatedDate.DateFrom = (pastMinMonth.Year * 10000 + pastMinMonth.Month * 100);
                    calclatedDate.DateTo = (pastMaxMonth.Year * 10000 + pastMaxMonth.Month * 100);
                    break;
            }

            return calclatedDate;
        }

        /// <summary>
        /// 残高計算条件エンティティを作成します。
        /// </summary>
        /// <param name="beCondition">共通条件</param>
        /// <param name="startDate">抽出対象期間(開始)</param>
        /// <param name="endDate">抽出対象期間(終了)</param>
        /// <param name="yearBefore">過年度区分</param>
        /// <returns>残高計算エンティティ</returns>
        private BEZanCalcCondition CreateZanCalcCondition(BEAccCondition beCondition, IntDate startDate, IntDate endDate, YearBefore yearBefore)
        {
            // Data type, calc way, calc type, attribute type and the occurrence flag are fixed
            // here; journal class range, management classes and tax inclusion come from the common
            // condition, and only the dates and year selector differ between callers. The nested
            // BuCondition initializer sets members on the object the new condition already holds
            // rather than creating one, so that property must be non-null after construction.
            BEZanCalcCondition zanCalcCondition = new BEZanCalcCondition()
            {
                DataType = DataTypeForZanCalc.CurrentTotal,
                CalcWay = CalcWayForZanCalc.CompleteZanCalc,
                CalcTypes = CalcTypeForZanCalcFlags.Zan,
                KmkAttributeType = KmkAttributeType.PlAndOrderManagement,
                IsOccurInOrder = false,
                CalcDateFrom = startDate,
                CalcDateTo = endDate,
                JournalClassFrom = beCondition.JournalClassFrom,
                JournalClassTo = beCondition.JournalClassTo,
                ManageClassTypes = beCondition.ManageClassType,
                IsInTax = beCondition.OtherCondition.IsInTax,
                YearBefore = yearBefore,
                BuCondition =
                {
                    BuId = beCondition.BuCondition.BuId,
                    IsGroup = beCondition.BuCondition.IsGroup,
                    BuGroup = beCondition.BuCondition.BuGroup
                }
            };

            return zanCalcCondition;
        }

        /// <summary>
        /// 残高を取得します。
        /// </summary>
        /// <param name="beCondition">共通条件</param>
        /// <param name="beComp">BEComp</param>
        /// <param name="startDate">抽出対象期間(開始)</param>
        /// <param name="endDate">抽出対象期間(終了)</param>
        /// <param name="yearBefore">過年度区分</param>
        /// <returns>残高情報</returns>
        private BusinessEntityResult<List<BEZanCalc>> GetZanCalc(BEAccCondition beCondition, BEComp beComp, IntDate startDate, IntDate endDate, YearBefore yearBefore)
        {
            // 残高計算条件
            BEZanCalcCondition zanCalcCondition = CreateZanCalcCondition(beCondition, startDate, endDate, yearBefore);

            // The balance condition is built and the internal balance calculation result for the
            // given company record is returned as received.
            return BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCalcCondition, beComp);
        }

        /// <summary>
        /// 予算を取得します。
        /// </summary>
        /// <param name="calculationType">計算区分</param>
        /// <param name="startDate">取得開始日</param>
        /// <param name="endDate">取得終了日</param>
        /// <param name="buCondition">部科集計区分条件エンティティ</param>
        /// <returns>予算情報</returns>
        private BusinessEntityResult<Dictionary<int, Decimal>> GetBudget(CalculationType calculationType, IntDate startDate, IntDate endDate, BuCondition buCondition)
        {
            // The calculation type is mapped to a budget type, and totals come back keyed by
            // account id for SetCalculatedBudget to look up.
            return BCFactory.Instance.CreateBCBudgetInternal().GetKmkTotal_Internal(ConvertToBudgetType(calculationType), startDate, endDate, buCondition);
        }

        /// <summary>
        /// 計算区分から予算区分に変換します。
        /// </summary>
        /// <param name="calculationType">計算区分</param>
        /// <returns>予算区分</returns>
        private BudgetType ConvertToBudgetType(CalculationType calculationType)
        {
            // Each BudgetN maps to BudgetTypeN; the only caller is the budget branch of
            // CreateBreakEvenPointKmkList.
            switch (calculationType)
            {
                case CalculationType.Budget1: return BudgetType.BudgetType1;
                case CalculationType.Budget2: return BudgetType.BudgetType2;
                case CalculationType.Budget3: return BudgetType.BudgetType3;
                case CalculationType.Budget4: return BudgetType.BudgetType4;
                case CalculationType.Budget5: return BudgetType.BudgetType5;
                case CalculationType.Budget6: return BudgetType.BudgetType6;
                case CalculationType.Budget7: return BudgetType.BudgetType7;
                case CalculationType.Budget8: return BudgetType.BudgetType8;
                case CalculationType.Budget9: return BudgetType.BudgetType9;
                case CalculationType.Budget10: return BudgetType.BudgetType10;
                case CalculationType.Budget11: return BudgetType.BudgetType11;
                case CalculationType.Budget12: return BudgetType.BudgetType12;
                case CalculationType.Budget13: return BudgetType.BudgetType13;
                case CalculationType.Budget14: return BudgetType.BudgetType14;
                case CalculationType.Budget15: return BudgetType.BudgetType15;
                case CalculationType.Budget16: return BudgetType.BudgetType16;
                case CalculationType.Budget17: return BudgetType.BudgetType17;
                case CalculationType.Budget18: return BudgetType.BudgetType18;
                case CalculationType.Budget19: return BudgetType.BudgetType19;
                case CalculationType.Budget20: return BudgetType.BudgetType20;
                case CalculationType.Budget21: return BudgetType.BudgetType21;
                case CalculationType.Budget22: return BudgetType.BudgetType22;
                case CalculationType.Budget23: return BudgetType.BudgetType23;
                case CalculationType.Budget24: return BudgetType.BudgetType24;
                case CalculationType.Budget25: return BudgetType.BudgetType25;
                case CalculationType.Budget26: return BudgetType.BudgetType26;
                case CalculationType.Budget27: return BudgetType.BudgetType27;
                case CalculationType.Budget28: return BudgetType.BudgetType28;
                case CalculationType.Budget29: return BudgetType.BudgetType29;
                case CalculationType.Budget30: return BudgetType.BudgetType30;
            }

            // Any non-budget calculation type falls back to BudgetType1.
            return BudgetType.BudgetType1;
        }
        /// <summary>
        /// 計算された予算を科目紐付きリストに設定します。
        /// </summary>
        /// <param name="budgetDictionary">科目ごとの予算</param>
        /// <param name="kmkList">科目一覧</param>
        /// <param name="isCalcType1">呼出し元が1かどうか</param>
        private void SetCalculatedBudget(Dictionary<int, Decimal> budgetDictionary, List<BEKmk> kmkList, bool isCalcType1)
        {
            // Each account is routed by its constant/variable mode and attribute group. A
            // variable-cost account with a fixed ratio of at least 1 feeds two lists, its variable
            // share into a variable list and its fixed share into a fixed list.
            kmkList.ForEach(delegate(BEKmk targetKmk)
            {
                Decimal budget = Decimal.Zero;
                // Accounts without a budget entry get zero, so every account that matches a
                // routing rule still receives an entry, later removable by Remove0YenKmk.
                if (!budgetDictionary.TryGetValue(targetKmk.Id, out budget))
                {
                    budget = Decimal.Zero;
                }

                Decimal money = Decimal.Zero;
                List<BEBreakEvenPointKmk> breakEvenPointKmkList = null;

                // Sales-mode accounts go to the sales list whatever their attribute group, with
                // the budget taken as is.
                if (targetKmk.ConstantVariableCostMode == ConstantVariableCostMode.SalesAmount)
                {
                    money = budget;
                    breakEvenPointKmkList = m_SalesList;
                    SetMoney(breakEvenPointKmkList, targetKmk, money, isCalcType1);
                }
                if (targetKmk.ConstantVariableCostMode == ConstantVariableCostMode.VariableCost)
                {
                    if (targetKmk.IsGroupType(KmkAttributeGroupType.CostOfSales) ||
                        targetKmk.IsGroupType(KmkAttributeGroupType.SalesExpense))
                    {
                        // The variable share is the budget minus the rounded fixed share: a budget
                        // of 1000 with FixedCostRatio 30 gives 1000 - 300 = 700 here, and the 300
                        // goes to the fixed list in the later block.
                        money = budget - Tool.RoundOff(budget * targetKmk.FixedCostRatio / 100, 0);
                        // Cost of sales is tested first, so an account belonging to both groups
                        // lands in the cost-of-sales list.
                        breakEvenPointKmkList = targetKmk.IsGroupType(KmkAttributeGroupType.CostOfSales) ? m_VariableCost_CostOfSales : m_VariableCost_SalesExpense;
                        SetMoney(breakEvenPointKmkList, targetKmk, money, isCalcType1);
                    }
                }
                // Fixed-mode cost accounts keep their whole budget in the fixed cost-of-sales or
                // fixed selling expense list.
                if (targetKmk.ConstantVariableCostMode == ConstantVariableCostMode.FixedCost)
                {
                    if (targetKmk.IsGroupType(KmkAttributeGroupType.CostOfSales) ||
                        targetKmk.IsGroupType(KmkAttributeGroupType.SalesExpense))
                    {
                        money = budget;
                        breakEvenPointKmkList = targetKmk.IsGroupType(KmkAttributeGroupType.CostOfSales) ? m_FixedCost_CostOfSales : m_FixedCost_SalesExpense;
                        SetMoney(breakEvenPointKmkList, targetKmk, money, isCalcType1);
                    }
                }
                // The fixed share of a variable-cost account is recorded only when its ratio is at
                // least 1. Fixed lists otherwise hold only fixed-mode accounts, so SetMoney adds a
                // new entry for it there.
                if (targetKmk.ConstantVariableCostMode == ConstantVariableCostMode.VariableCost &&
                    targetKmk.FixedCostRatio >= Decimal.One)
                {
                    if (targetKmk.IsGroupType(KmkAttributeGroupType.CostOfSales) ||
                        targetKmk.IsGroupType(KmkAttributeGroupType.SalesExpense))
                    {
                        // The same rounded value subtracted in the variable block is stored here,
                        // so the two parts add back to the budget: 700 + 300 = 1000.
                        money = Tool.RoundOff(budget * targetKmk.FixedCostRatio / 100, 0);
                        breakEvenPointKmkList = targetKmk.IsGroupType(KmkAttributeGroupType.CostOfSales) ? m_FixedCost_CostOfSales : m_FixedCost_SalesExpense;
                        SetMoney(breakEvenPointKmkList, targetKmk, money, isCalcType1);
                    }
                }
                // Non-operating income and expense accounts are used only in fixed-cost mode; a
                // variable-mode non-operating account gets no entry anywhere.
                if (targetKmk.ConstantVariableCostMode == ConstantVariableCostMode.FixedCost)
                {
                    if (targetKmk.IsGroupType(KmkAttributeGroupType.NonOperatingIncome) ||
                        targetKmk.IsGroupType(KmkAttributeGroupType.NonOperatingExpanse))
                    {
                        money = budget;
                        breakEvenPointKmkList = targetKmk.IsGroupType(KmkAttributeGroupType.NonOperatingIncome) ? m_FixedCost_NonOperatingIncome : m_FixedCost_NonOperatingExpense;
                        SetMoney(breakEvenPointKmkList, targetKmk, money, isCalcType1);
                    }
                }
            });
        }

        /// <summary>
        /// 計算された残高を科目紐付きリストに設定します。
        /// </summary>
        /// <param name="zanList">残高一覧</param>
        /// <param name="kmkList">科目一覧</param>
        /// <param name="isCalcType1">呼出し元が1かどうか</param>
        private void SetCalculatedZan(List<BEZanCalc> zanList, List<BEKmk> kmkList, bool isCalcType1)
        {
            // Routing mirrors SetCalculatedBudget, but each amount is first signed from debit and
            // credit balances according to the account's debit/credit mode.
            kmkList.ForEach(delegate(BEKmk kmk)
            {
                // The balance row is matched by account id; an account with no balance row uses
                // zero debit and credit and still receives a zero entry.
                BEZanCalc zan = zanList.Find(target => target.KmkId == kmk.Id);
                Decimal money = Decimal.Zero;
                Decimal drMoney = (zan == null) ? Decimal.Zero : zan.DrMoney;
                Decimal crMoney = (zan == null) ? Decimal.Zero : zan.CrMoney;
                List<BEBreakEvenPointKmk> breakEvenPointKmkList = null;

                if (kmk.ConstantVariableCostMode == ConstantVariableCostMode.SalesAmount)
                {
                    // Amounts are signed by the account's normal side: debit 500 and credit 200
                    // give 300 for a debit-mode account and -300 for a credit-mode one. A
                    // None-mode account keeps zero but is still added to the list.
                    switch (kmk.DrCrMode)
                    {
                        case DrCrMode.Dr:
                            money = drMoney - crMoney;
                            break;
                        case DrCrMode.Cr:
                            money = (drMoney - crMoney) * Decimal.MinusOne;
                            break;
                        case DrCrMode.None:
                        default:
                            break;
                    }
                    breakEvenPointKmkList = m_SalesList;
                    SetMoney(breakEvenPointKmkList, kmk, money, isCalcType1);
                }
                if (kmk.ConstantVariableCostMode == ConstantVariableCostMode.VariableCost)
                {
                    if (kmk.IsGroupType(KmkAttributeGroupType.CostOfSales) ||
                        kmk.IsGroupType(KmkAttributeGroupType.SalesExpense))
                    {
                        switch (kmk.DrCrMode)
                        {
                            case DrCrMode.Dr:
                                // The rounded fixed share is taken out of the signed balance:
                                // debit 1000, credit 0 and ratio 25 leave 1000 - 250 = 750 for the
                                // variable row.
                                money = (drMoney - crMoney) - Tool.RoundOff((drMoney - crMoney) * kmk.FixedCostRatio / 100, 0);
                                break;
                            case DrCrMode.Cr:
                                // For credit-mode accounts the balance is negated before
                                // splitting: debit 0, credit 1000 gives 1000, and ratio 25 leaves
                                // 1000 - 250 = 750.
                                money = (drMoney - crMoney) * Decimal.MinusOne - Tool.RoundOff((drMoney - crMoney) * Decimal.MinusOne * kmk.FixedCostRatio / 100, 0);
                                break;
                            case DrCrMode.None:
                            default:
                                break;
                        }
                        breakEvenPointKmkList = kmk.IsGroupType(KmkAttributeGroupType.CostOfSales) ? m_VariableCost_CostOfSales : m_VariableCost_SalesExpense;
                        SetMoney(breakEvenPointKmkList, kmk, money, isCalcType1);
                    }
                }
                // Fixed-mode cost accounts keep their whole signed balance in the fixed
                // cost-of-sales or fixed selling expense list.
                if (kmk.ConstantVariableCostMode == ConstantVariableCostMode.FixedCost)
                {
                    if (kmk.IsGroupType(KmkAttributeGroupType.CostOfSales) ||
                        kmk.IsGroupType(KmkAttributeGroupType.SalesExpense))
                    {
                        switch (kmk.DrCrMode)
                        {
                            case DrCrMode.Dr:
                                money = drMoney - crMoney;
                                break;
                            case DrCrMode.Cr:
                                money = (drMoney - crMoney) * Decimal.MinusOne;
                                break;
                            case DrCrMode.None:
                            default:
                                break;
                        }
                        breakEvenPointKmkList = kmk.IsGroupType(KmkAttributeGroupType.CostOfSales) ? m_FixedCost_CostOfSales : m_FixedCost_SalesExpense;
                        SetMoney(breakEvenPointKmkList, kmk, money, isCalcType1);
                    }
                }
                if (kmk.ConstantVariableCostMode == ConstantVariableCostMode.VariableCost &&
                    kmk.FixedCostRatio >= Decimal.One)
                {
                    if (kmk.IsGroupType(KmkAttributeGroupType.CostOfSales) ||
                        kmk.IsGroupType(KmkAttributeGroupType.SalesExpense))
                    {
                        switch (kmk.DrCrMode)
                        {
                            case DrCrMode.Dr:
                                // The fixed part repeats the rounded share subtracted in the
                                // variable block, so variable plus fixed equals the signed
                                // balance: 750 + 250 = 1000.
                                money = Tool.RoundOff((drMoney - crMoney) * kmk.FixedCostRatio / 100, 0);
                                break;
                            case DrCrMode.Cr:
                                money = Tool.RoundOff((drMoney - crMoney) * Decimal.MinusOne * kmk.FixedCostRatio / 100, 0);
                                break;
                            case DrCrMode.None:
                            default:
                                break;
                        }
                        breakEvenPointKmkList = kmk.IsGroupType(KmkAttributeGroupType.CostOfSales) ? m_FixedCost_CostOfSales : m_FixedCost_SalesExpense;
                        SetMoney(breakEvenPointKmkList, kmk, money, isCalcType1);
                    }
                }
                // Non-operating accounts count only in fixed-cost mode, signed like the other
                // rows, and go to the income or expense list by attribute group.
                if (kmk.ConstantVariableCostMode == ConstantVariableCostMode.FixedCost)
                {
                    if (kmk.IsGroupType(KmkAttributeGroupType.NonOperatingIncome) ||
                        kmk.IsGroupType(KmkAttributeGroupType.NonOperatingExpanse))
                    {
                        switch (kmk.DrCrMode)
                        {
                            case DrCrMode.Dr:
                                money = drMoney - crMoney;
                                break;
                            case DrCrMode.Cr:
                                money = (drMoney - crMoney) * Decimal.MinusOne;
                                break;
                            case DrCrMode.None:
                            default:
                                break;
                        }
                        breakEvenPointKmkList = kmk.IsGroupType(KmkAttributeGroupType.NonOperatingIncome) ? m_FixedCost_NonOperatingIncome : m_FixedCost_NonOperatingExpense;
                        SetMoney(breakEvenPointKmkList, kmk, money, isCalcType1);
                    }
                }
            });
        }

        /// <summary>
        /// 科目に紐付く指定したリストに金額を設定します。
        /// </summary>
        /// <param name="breakEvenPointKmkList">科目リスト</param>
        /// <param name="targetKmk">科目情報</param>
        /// <param name="money">金額</param>
        /// <param name="isCalcType1">呼出し元が1かどうか</param>
        private void SetMoney(List<BEBreakEvenPointKmk> breakEvenPointKmkList, BEKmk targetKmk, Decimal money, bool isCalcType1)
        {
            // A null target list means no list was chosen, so the account is ignored.
            if (breakEvenPointKmkList == null)
            {
                return;
            }

            // At most one entry per account exists in a list. The Type1 pass creates it with
            // Money1 and the Type2 pass finds it and fills Money2; if Type1 produced nothing for
            // an account, the Type2 pass creates the entry with only Money2 set.
            BEBreakEvenPointKmk breakEvenPointKmk = breakEvenPointKmkList.Find(target => target.KmkId == targetKmk.Id);
            if (breakEvenPointKmk == null)
            {
                BEBreakEvenPointItem item = new BEBreakEvenPointItem();
                if (isCalcType1)
                {
                    item.Money1 = money;
                }
                else
                {
                    item.Money2 = money;
                }
                BEBreakEvenPointKmk itemBreakEven = new BEBreakEvenPointKmk();
                itemBreakEven.KmkId = targetKmk.Id;
                itemBreakEven.Item = item;
                breakEvenPointKmkList.Add(itemBreakEven);
            }
            else
            {
                // An existing entry is overwritten, not added to, so a second call for the same
                // side keeps only the last amount.
                if (isCalcType1)
                {
                    breakEvenPointKmk.Item.Money1 = money;
                }
                else
                {
                    breakEvenPointKmk.Item.Money2 = money;
                }
            }
        }

        /// <summary>
        /// 金額が存在しない科目の削除
        /// </summary>
        private void Remove0YenKmk()
        {
            // An entry is dropped only when both columns are zero; an account with one non-zero
            // side stays, so both columns keep listing it.
            m_SalesList.RemoveAll(target => target.Item.Money1 == Decimal.Zero && target.Item.Money2 == Decimal.Zero);
            m_VariableCost_CostOfSales.RemoveAll(target => target.Item.Money1 == Decimal.Zero && target.Item.Money2 == Decimal.Zero);
            m_VariableCost_SalesExpense.RemoveAll(target => target.Item.Money1 == Decimal.Zero && target.Item.Money2 == Decimal.Zero);
            m_FixedCost_CostOfSales.RemoveAll(target => target.Item.Money1 == Decimal.Zero && target.Item.Money2 == Decimal.Zero);
            m_FixedCost_SalesExpense.RemoveAll(target => target.Item.Money1 == Decimal.Zero && target.Item.Money2 == Decimal.Zero);
            m_FixedCost_NonOperatingIncome.RemoveAll(target => target.Item.Money1 == Decimal.Zero && target.Item.Money2 == Decimal.Zero);
            m_FixedCost_NonOperatingExpense.RemoveAll(target => target.Item.Money1 == Decimal.Zero && target.Item.Money2 == Decimal.Zero);
        }

        /// <summary>
        /// 片方しか計算されていない科目がある場合の金額コピー
        /// </summary>
        /// <param name="type1">計算区分1</param>
        /// <param name="type2">計算区分2</param>
        private void CopyMoney(CalculationType type1, CalculationType type2)
        {
            // Copies the calculated column into the Simulation column of every entry; for example,
            // Type1 Simulation with Type2 Month turns each Money1 into the Month balance in
            // Money2. When both sides are Simulation, neither branch copies anything.
            if (type1 == CalculationType.Simulation)
            {
                if (type2 != CalculationType.Simulation)
                {
                    m_SalesList.ForEach(kmk => kmk.Item.Money1 = kmk.Item.Money2);
                    m_VariableCost_CostOfSales.ForEach(kmk => kmk.Item.Money1 = kmk.Item.Money2);
                    m_VariableCost_SalesExpense.ForEach(kmk => kmk.Item.Money1 = kmk.Item.Money2);
                    m_FixedCost_CostOfSales.ForEach(kmk => kmk.Item.Money1 = kmk.Item.Money2);
                    m_FixedCost_SalesExpense.ForEach(kmk => kmk.Item.Money1 = kmk.Item.Money2);
                    m_FixedCost_NonOperatingIncome.ForEach(kmk => kmk.Item.Money1 = kmk.Item.Money2);
                    m_FixedCost_NonOperatingExpense.ForEach(kmk => kmk.Item.Money1 = kmk.Item.Money2);
                }
            }
            else if (type2 == CalculationType.Simulation)
            {
                if (type1 != CalculationType.Simulation)
                {
                    m_SalesList.ForEach(kmk => kmk.Item.Money2 = kmk.Item.Money1);
                    m_VariableCost_CostOfSales.ForEach(kmk => kmk.Item.Money2 = kmk.Item.Money1);
                    m_VariableCost_SalesExpense.ForEach(kmk => kmk.Item.Money2 = kmk.Item.Money1);
                    m_FixedCost_CostOfSales.ForEach(kmk => kmk.Item.Money2 = kmk.Item.Money1);
                    m_FixedCost_SalesExpense.ForEach(kmk => kmk.Item.Money2 = kmk.Item.Money1);
                    m_FixedCost_NonOperatingIncome.ForEach(kmk => kmk.Item.Money2 = kmk.Item.Money1);
                    m_FixedCost_NonOperatingExpense.ForEach(kmk => kmk.Item.Money2 = kmk.Item.Money1);
                }
            }
        }

        /// <summary>
        /// 損益分岐点リスト作成する
        /// </summary>
        /// <param name="isOmitKmk">科目を省略するかどうかを表す値</param>
        /// <param name="drcrModeDictionary">科目の貸借区分</param>
        /// <param name="isSimulation">片方が"区分８"かどうかを表す値</param>
        /// <param name="isIncludeOtherIncome">営業外収益を含めるかどうかを表す値</param>
        /// <param name="dataPattern">データパターン</param>
        /// <returns>損益分岐点リスト</returns>
        private List<BEBreakEvenPoint> CreateBreakEvenPointList(bool isOmitKmk, Dictionary<int, DrCrMode> drcrModeDictionary, bool isSimulation, bool isIncludeOtherIncome, int dataPattern)
        {
            // Rows are appended in display order: sales, variable cost, contribution margin, fixed
            // cost, then operating income with separate non-operating rows when other income is
            // excluded, then ordinary income, break-even point and the four ratio rows.
            List<BEBreakEvenPoint> breakEvenPointList = new List<BEBreakEvenPoint>();

            // One label instance is passed down because CreateBreakEvenPoint and
            // CreateFixedCostSubtotalRow compare row names against its labels.
            ItemNames itemNames = new ItemNames(dataPattern);

            // The sales row is built straight from the sales account list; CreateBreakEvenPoint
            // never returns null for the Sales type, so this row is always present.
            breakEvenPointList.Add(CreateBreakEvenPoint(m_SalesList, null, null, null, null, ChangePLItemType.Sales, itemNames.Sales, isOmitKmk, isSimulation, isIncludeOtherIncome, drcrModeDictionary, itemNames));

            // Section rows are built first and come back null when they have no total; the
            // variable cost parent then uses whichever are non-null as its subtotal inputs and
            // children.
            var variableCost_CostOfSales = CreateBreakEvenPoint(m_VariableCost_CostOfSales, null, null, null, null, ChangePLItemType.CostOfSales, itemNames.VariableCost_CostOfSales, isOmitKmk, isSimulation, isIncludeOtherIncome, drcrModeDictionary, itemNames);
            var variableCost_SalesExpense = CreateBreakEvenPoint(m_VariableCost_SalesExpense, null, null, null, null, ChangePLItemType.SalesExpense, itemNames.VariableCost_SalesExpense, isOmitKmk, isSimulation, isIncludeOtherIncome, drcrModeDictionary, itemNames);
            breakEvenPointList.Add(CreateBreakEvenPoint(null, variableCost_CostOfSales, variableCost_SalesExpense, null, null, ChangePLItemType.VariableCost, itemNames.VariableCost, isOmitKmk, isSimulation, isIncludeOtherIncome, drcrModeDictionary, itemNames));
            // Must follow the sales and variable cost rows, because the margin row looks both up
            // in the list it is given.
            breakEvenPointList.Add(CreateContributionMarginRow(breakEvenPointList));

            var fixedCost_CostOfSales = CreateBreakEvenPoint(m_FixedCost_CostOfSales, null, null, null, null, ChangePLItemType.CostOfSales, itemNames.FixedCost_CostOfSales, isOmitKmk, isSimulation, isIncludeOtherIncome, drcrModeDictionary, itemNames);
            var fixedCost_SalesExpense = CreateBreakEvenPoint(m_FixedCost_SalesExpense, null, null, null, null, ChangePLItemType.SalesExpense, itemNames.FixedCost_SalesExpense, isOmitKmk, isSimulation, isIncludeOtherIncome, drcrModeDictionary, itemNames);
            // Left null when other income is excluded, so the fixed cost parent receives only its
            // two cost sections.
            BEBreakEvenPoint nonOperatingIncome = null;
            BEBreakEvenPoint nonOperatingExpense = null;
            // Non-operating sections become fixed-cost children only when other income is
            // included; otherwise they appear as standalone rows further down.
            if (isIncludeOtherIncome)
            {
                nonOperatingIncome = CreateBreakEvenPoint(m_FixedCost_NonOperatingIncome, null, null, null, null, ChangePLItemType.NonOperatingIncome, itemNames.NonOperatingIncome, isOmitKmk, isSimulation, isIncludeOtherIncome, drcrModeDictionary, itemNames);
                nonOperatingExpense = CreateBreakEvenPoint(m_FixedCost_NonOperatingExpense, null, null, null, null, ChangePLItemType.NonOperatingExpense, itemNames.NonOperatingExpense, isOmitKmk, isSimulation, isIncludeOtherIncome, drcrModeDictionary, itemNames);
            }
            // With other income included, the fixed cost subtotal subtracts non-operating income
            // and adds non-operating expense.
            breakEvenPointList.Add(CreateBreakEvenPoint(null, fixedCost_CostOfSales, fixedCost_SalesExpense, nonOperatingIncome, nonOperatingExpense, ChangePLItemType.FixedCost, itemNames.FixedCost, isOmitKmk, isSimulation, isIncludeOtherIncome, drcrModeDictionary, itemNames));

            if (!isIncludeOtherIncome)
            {
                // Operating income and the later summary and ratio rows are created as labelled
                // placeholders; no amounts are computed for them here.
                breakEvenPointList.Add(CreateRowBase(ChangePLItemType.OperatingIncome, itemNames.OperatingIncome));
                // These standalone rows are added even for empty lists, and keep their own type
                // instead of Summary because CreateTotalRow only makes non-operating totals
                // Summary when other income is included.
                breakEvenPointList.Add(CreateTotalRow(m_FixedCost_NonOperatingIncome, ChangePLItemType.NonOperatingIncome, isIncludeOtherIncome, itemNames.NonOperatingIncome, drcrModeDictionary));
                breakEvenPointList.Add(CreateTotalRow(m_FixedCost_NonOperatingExpense, ChangePLItemType.NonOperatingExpense, isIncludeOtherIncome, itemNames.NonOperatingExpense, drcrModeDictionary));
            }
            breakEvenPointList.Add(CreateRowBase(ChangePLItemType.OrdinaryIncome, itemNames.OrdinaryIncome));
            breakEvenPointList.Add(CreateRowBase(ChangePLItemType.BreakEvenPoint, itemNames.BreakEvenPoint));
            breakEvenPointList.Add(CreateRowBase(ChangePLItemType.ContributionMarginRatio, itemNames.ContributionMarginRatio));
            breakEvenPointList.Add(CreateRowBase(ChangePLItemType.VariableCostRatio, itemNames.VariableCostRatio));
            breakEvenPointList.Add(CreateRowBase(ChangePLItemType.BreakEvenPointRatio, itemNames.BreakEvenPointRatio));
            breakEvenPointList.Add(CreateRowBase(ChangePLItemType.MarginOfSafetyRatio, itemNames.MarginOfSafetyRatio));

            return breakEvenPointList;
        }

        /// <summary>
        /// 内訳行の基礎を作成する
        /// </summary>
        /// <param name="type">ChangePLItemType</param>
        /// <param name="itemName">勘定科目名</param>
        /// <returns>損益分岐点</returns>
        private BEBreakEvenPoint CreateRowBase(ChangePLItemType type, String itemName)
        {
            // Every row gets a fresh item so totals can accumulate into Money1 and Money2 without
            // touching other rows.
            BEBreakEvenPoint breakEvenPoint = new BEBreakEvenPoint();
            breakEvenPoint.Item = new BEBreakEvenPointItem();
            breakEvenPoint.Type = type;
            breakEvenPoint.ItemName = itemName;

            return breakEvenPoint;
        }

        /// <summary>
        /// 損益分岐点行を作る
        /// </summary>
        /// <param name="breakEvenPointKmkList">科目リスト</param>
        /// <param name="costOfSalesRow">売上原価行データ</param>
        /// <param name="salesExpenseRow">販売費及び一般管理費行データ</param>
        /// <param name="nonOperationgIncome">営業外収益</param>
        /// <param name="nonOperationgExpense">営業外費用</param>
        /// <param name="type">ChangePLItemType</param>
        /// <param name="itemName">勘定科目名</param>
        /// <param name="isOmitKmk">科目を省略するかどうかを表す値(True:省略する、False:省略しない)</param>
        /// <param name="isSimulation">片方が"区分８"かどうかを表す値</param>
        /// <param name="isIncludeOtherIncome">営業外収益を含むかどうかを表す値(true:含む、false:含まない)</param>
        /// <param name="drcrModeDictionary">科目の貸借区分</param>
        /// <param name="itemNames">勘定科目名</param>
        /// <returns>損益分岐点</returns>
        private BEBreakEvenPoint CreateBreakEvenPoint(List<BEBreakEvenPointKmk> breakEvenPointKmkList, BEBreakEvenPoint costOfSalesRow, BEBreakEvenPoint salesExpenseRow, BEBreakEvenPoint nonOperationgIncome, BEBreakEvenPoint nonOperationgExpense, ChangePLItemType type, String itemName, bool isOmitKmk, bool isSimulation, bool isIncludeOtherIncome, Dictionary<int, DrCrMode> drcrModeDictionary, ItemNames itemNames)
        {
            // Builds either a parent row from finished section rows, when breakEvenPointKmkList is
            // null, or a section row from account entries. The row returned carries its total's
            // amounts and, unless accounts are omitted, its children.
            BEBreakEvenPoint totalBreakEvenPoint = null;
            List<BEBreakEvenPoint> breakEvenPointList = null;

            BEBreakEvenPoint breakEvenPoint = CreateRowBase(type, itemName);
            breakEvenPoint.ChildItem = new List<BEBreakEvenPoint>();
            breakEvenPoint.KmkList = null;

            // Parent mode: every non-null section feeds the subtotal, but sections are shown as
            // children only when accounts are not omitted.
            if (breakEvenPointKmkList == null)
            {
                // 内訳行の場合の計算
                breakEvenPointList = new List<BEBreakEvenPoint>();
                if (costOfSalesRow != null)
                {
                    breakEvenPointList.Add(costOfSalesRow);
                    if (!isOmitKmk)
                    {
                        breakEvenPoint.ChildItem.Add(costOfSalesRow);
                    }
                }
                if (salesExpenseRow != null)
                {
                    breakEvenPointList.Add(salesExpenseRow);
                    if (!isOmitKmk)
                    {
                        breakEvenPoint.ChildItem.Add(salesExpenseRow);
                    }
                }
                if (nonOperationgIncome != null)
                {
                    breakEvenPointList.Add(nonOperationgIncome);
                    if (!isOmitKmk)
                    {
                        breakEvenPoint.ChildItem.Add(nonOperationgIncome);
                    }
                }
                if (nonOperationgExpense != null)
                {
                    breakEvenPointList.Add(nonOperationgExpense);
                    if (!isOmitKmk)
                    {
                        breakEvenPoint.ChildItem.Add(nonOperationgExpense);
                    }
                }

                // With no sections at all the parent gets no total, and its amounts stay as
                // CreateRowBase left them.
                if (breakEvenPointList.Count > 0)
                {
                    // The fixed cost parent is recognised by its label, not its type, so label
                    // values affect the arithmetic.
                    if (isIncludeOtherIncome && itemName == itemNames.FixedCost)
                    {
                        totalBreakEvenPoint = CreateFixedCostSubtotalRow(breakEvenPointList, String.Format("{0}計", itemName), itemNames);
                    }
                    else
                    {
                        // Other parents add their sections: variable cost of sales 400 and
                        // variable selling expense 200 give 600.
                        totalBreakEvenPoint = CreateSubtotalRow(breakEvenPointList, String.Format("{0}計", itemName));
                    }

                    if (!isOmitKmk)
                    {
                        breakEvenPoint.ChildItem.Add(totalBreakEvenPoint);
                    }
                }
            }
            else
            {
                // Section mode: a total is built when the list has entries, or in Simulation mode
                // for types OutputsType accepts, so an empty section can still appear as a row.
                if (RequiresCreateSubTotalRow(breakEvenPointKmkList, isSimulation, breakEvenPoint))
                {
                    // 科目行の場合の計算
                    if (isOmitKmk)
                    {
                        // When accounts are omitted only the total is computed and no children are
                        // attached; both branches compute the same total.
                        totalBreakEvenPoint = CreateTotalRow(breakEvenPointKmkList, type, isIncludeOtherIncome, String.Format("{0}計", itemName), drcrModeDictionary);
                    }
                    else
                    {
                        totalBreakEvenPoint = CreateTotalRow(breakEvenPointKmkList, type, isIncludeOtherIncome, String.Format("{0}計", itemName), drcrModeDictionary);

                        // In Simulation mode the total is still computed, but the account row and
                        // total row are not attached as children.
                        if (!isSimulation)
                        {
                            breakEvenPoint.ChildItem.Add(CreateKmkRow(breakEvenPointKmkList));
                            breakEvenPoint.ChildItem.Add(totalBreakEvenPoint);
                        }
                    }
                }
            }

            // A section without a total disappears: cost, expense, non-operating and summary types
            // return null, which callers treat as no section. Other types such as Sales,
            // VariableCost and FixedCost are still returned with unset amounts.
            if (totalBreakEvenPoint == null)
            {
                if (breakEvenPoint.Type == ChangePLItemType.CostOfSales ||
                    breakEvenPoint.Type == ChangePLItemType.SalesExpense ||
                    breakEvenPoint.Type == ChangePLItemType.NonOperatingIncome ||
                    breakEvenPoint.Type == ChangePLItemType.NonOperatingExpense ||
                    breakEvenPoint.Type == ChangePLItemType.Summary)
                {
                    return null;
                }
            }
            else
            {
                // The row's amounts are copied from its total, so a parent and its visible total
                // child show the same numbers.
                breakEvenPoint.Item.Money1 = totalBreakEvenPoint.Item.Money1;
                breakEvenPoint.Item.Money2 = totalBreakEvenPoint.Item.Money2;
            }
            return breakEvenPoint;
        }

        /// <summary>
        /// 小計行を作成する必要があるかどうか
        /// </summary>
        /// <param name="breakEvenPointKmkCollection">科目リスト</param>
        /// <param name="isSimulation">片方が"区分８"かどうかを表す値</param>
        /// <param name="breakEvenPoint">損益分岐点</param>
        /// <returns>小計行を作成する</returns>
        private bool RequiresCreateSubTotalRow(IEnumerable<BEBreakEvenPointKmk> breakEvenPointKmkCollection, bool isSimulation, BEBreakEvenPoint breakEvenPoint)
        {
            // 科目が存在するかどうか
            if (breakEvenPointKmkCollection != null && breakEvenPointKmkCollection.Count() > 0)
            {
                // Any entry at all means a total row is needed, even if its amounts net to zero.
                return true;
            }

            // 区分８かどうか
            if (isSimulation && this.OutputsType(breakEvenPoint))
            {
                // With no entries a row is still created in Simulation mode, unless OutputsType
                // rejects this row type.
                return true;
            }

            return false;
        }

        /// <summary>
        /// タイトル見出し種別に応じて作成する行が対象データかどうか
        /// </summary>
        /// <param name="breakEvenPoint">損益分岐点</param>
        /// <returns>タイトル見出し種別に応じて作成する</returns>
        private Boolean OutputsType(BEBreakEvenPoint breakEvenPoint)
        {
            // In the medical application type the cost-of-sales section is not forced out in
            // Simulation mode; every other combination returns true.
            if (ApplicationInfo.Type == ApplicationType.Medical && 
                breakEvenPoint.Type == ChangePLItemType.CostOfSales)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 科目行を作成する
        /// </summary>
        /// <param name="breakEvenPointKmkList">科目リスト</param>
        /// <returns>損益分岐点明細行</returns>
        private BEBreakEvenPoint CreateKmkRow(List<BEBreakEvenPointKmk> breakEvenPointKmkList)
        {
            // The account row holds the whole category list by reference, so its entries, with
            // both columns, appear exactly as in the field list.
            BEBreakEvenPoint breakEvenPoint = CreateRowBase(ChangePLItemType.Kmk, String.Empty);
            breakEvenPoint.KmkList = breakEvenPointKmkList;
            breakEvenPoint.ChildItem = null;

            return breakEvenPoint;
        }

        /// <summary>
        /// 合計行を計算する
        /// </summary>
        /// <param name="breakEvenPointKmkList">科目リスト</param>
        /// <param name="type">ChangePLItemType</param>
        /// <param name="isIncludeOtherIncome">営業外収益を含むかどうかを表す値(true:含む、false:含まない)</param>
        /// <param name="itemName">勘定科目名</param>
        /// <param name="drcrModeDictionary">科目の貸借区分</param>
        /// <returns>損益分岐点</returns>
        private BEBreakEvenPoint CreateTotalRow(List<BEBreakEvenPointKmk> breakEvenPointKmkList, ChangePLItemType type, bool isIncludeOtherIncome, String itemName, Dictionary<int, DrCrMode> drcrModeDictionary)
        {
            // The total row is typed Summary except for a non-operating total built while other
            // income is excluded; that total keeps NonOperatingIncome or NonOperatingExpense as
            // its type because CreateBreakEvenPointList adds it as a top-level row.
            ChangePLItemType changeType = ChangePLItemType.Kmk;
            if (type == ChangePLItemType.NonOperatingIncome || type == ChangePLItemType.NonOperatingExpense)
            {
                changeType = isIncludeOtherIncome ? ChangePLItemType.Summary : type;
            }
            else
            {
                changeType = ChangePLItemType.Summary;
            }

            BEBreakEvenPoint breakEvenPoint = CreateRowBase(changeType, itemName);
            breakEvenPoint.KmkList = null;
            breakEvenPoint.ChildItem = null;

            // Amounts are netted by each account's debit/credit mode, on top of the sign already
            // applied in SetCalculatedZan; types not listed below produce a total with nothing
            // added.
            switch (type)
            {
                case ChangePLItemType.Sales:
                case ChangePLItemType.NonOperatingIncome:
                    // Revenue-side types add credit-mode entries and subtract debit-mode ones: a
                    // credit sales entry of 1000 and a debit one of 100 give 900.
                    breakEvenPointKmkList.ForEach(delegate(BEBreakEvenPointKmk kmk)
                    {
                        DrCrMode drcrMode = DrCrMode.None;
                        drcrModeDictionary.TryGetValue(kmk.KmkId, out drcrMode);
                        // Entries whose mode is None are left out of the total.
                        if (drcrMode == DrCrMode.None)
                        {
                            return;
                        }
                        else if (drcrMode == DrCrMode.Dr)
                        {
                            breakEvenPoint.Item.Money1 -= kmk.Item.Money1;
                            breakEvenPoint.Item.Money2 -= kmk.Item.Money2;
                        }
                        else
                        {
                            breakEvenPoint.Item.Money1 += kmk.Item.Money1;
                            breakEvenPoint.Item.Money2 += kmk.Item.Money2;
                        }
                    });
                    break;
                case ChangePLItemType.CostOfSales:
                case ChangePLItemType.SalesExpense:
                case ChangePLItemType.NonOperatingExpense:
                    // Cost-side types reverse the rule: debit-mode entries add and credit-mode
                    // ones subtract, so debit costs of 300 and 200 with a credit entry of 50 give
                    // 450.
                    breakEvenPointKmkList.ForEach(delegate(BEBreakEvenPointKmk kmk)
                    {
                        DrCrMode drcrMode = DrCrMode.None;
                        drcrModeDictionary.TryGetValue(kmk.KmkId, out drcrMode);
                        if (drcrMode == DrCrMode.None)
                        {
                            return;
                        }
                        else if (drcrMode == DrCrMode.Dr)
                        {
                            breakEvenPoint.Item.Money1 += kmk.Item.Money1;
                            breakEvenPoint.Item.Money2 += kmk.Item.Money2;
                        }
                        else
                        {
                            breakEvenPoint.Item.Money1 -= kmk.Item.Money1;
                            breakEvenPoint.Item.Money2 -= kmk.Item.Money2;
                        }
                    });
                    break;
                case ChangePLItemType.Kmk:
                case ChangePLItemType.Summary:
                case ChangePLItemType.VariableCost:
                case ChangePLItemType.FixedCost:
                default:
                    break;
            }

            return breakEvenPoint;
        }

        /// <summary>
        /// 小計行を計算する
        /// </summary>
        /// <param name="breakEvenPointList">損益分岐点リスト</param>
        /// <param name="itemName">勘定科目名</param>
        /// <returns>損益分岐点明細行</returns>
        private BEBreakEvenPoint CreateSubtotalRow(List<BEBreakEvenPoint> breakEvenPointList, String itemName)
        {
            BEBreakEvenPoint breakEvenPoint = CreateRowBase(ChangePLItemType.Summary, itemName);
            breakEvenPoint.KmkList = null;
            breakEvenPoint.ChildItem = null;

            // The subtotal is the plain column-wise sum of the given rows.
            breakEvenPointList.ForEach(delegate(BEBreakEvenPoint childItem)
            {
                breakEvenPoint.Item.Money1 += childItem.Item.Money1;
                breakEvenPoint.Item.Money2 += childItem.Item.Money2;
            });

            return breakEvenPoint;
        }

        /// <summary>
        /// 固定費小計行を計算する
        /// </summary>
        /// <param name="breakEvenPointList">損益分岐点リスト</param>
        /// <param name="itemName">勘定科目名</param>
        /// <param name="itemNames">勘定科目名</param>
        /// <returns>損益分岐点明細行</returns>
        private BEBreakEvenPoint CreateFixedCostSubtotalRow(List<BEBreakEvenPoint> breakEvenPointList, String itemName, ItemNames itemNames)
        {
            BEBreakEvenPoint breakEvenPoint = CreateRowBase(ChangePLItemType.Summary, itemName);
            breakEvenPoint.KmkList = null;
            breakEvenPoint.ChildItem = null;

            breakEvenPointList.ForEach(delegate(BEBreakEvenPoint childItem)
            {
                // The non-operating income section is found by comparing its name with the
                // NonOperatingIncome label and is subtracted; every other section adds. Fixed cost
                // of sales 300, fixed selling expense 200, non-operating income 50 and
                // non-operating expense 20 give 470.
                if (childItem.ItemName == itemNames.NonOperatingIncome)
                {
                    breakEvenPoint.Item.Money1 -= childItem.Item.Money1;
                    breakEvenPoint.Item.Money2 -= childItem.Item.Money2;
                }
                else
                {
                    breakEvenPoint.Item.Money1 += childItem.Item.Money1;
                    breakEvenPoint.Item.Money2 += childItem.Item.Money2;
                }
            });

            return breakEvenPoint;
        }

        /// <summary>
        /// 限界利益を作る
        /// </summary>
        /// <param name="breakEvenPointList">損益分岐点リスト</param>
        /// <returns>損益分岐点</returns>
        private BEBreakEvenPoint CreateContributionMarginRow(List<BEBreakEvenPoint> breakEvenPointList)
        {
            BEBreakEvenPoint breakEvenPoint = CreateRowBase(ChangePLItemType.ContributionMargin, "限界利益");
            breakEvenPoint.KmkList = null;
            breakEvenPoint.ChildItem = null;

            // Both rows are looked up by type; CreateBreakEvenPointList adds Sales and
            // VariableCost before calling, and neither type is ever dropped by
            // CreateBreakEvenPoint, so both lookups find a row there.
            BEBreakEvenPoint sales = breakEvenPointList.Find(target => target.Type == ChangePLItemType.Sales);
            BEBreakEvenPoint variableCost = breakEvenPointList.Find(target => target.Type == ChangePLItemType.VariableCost);
            // Each column is computed on its own: sales 1000 and variable cost 600 give a margin
            // of 400.
            breakEvenPoint.Item.Money1 = sales.Item.Money1 - variableCost.Item.Money1;
            breakEvenPoint.Item.Money2 = sales.Item.Money2 - variableCost.Item.Money2;

            return breakEvenPoint;
        }

        #endregion

        #region 出力指示

        /// <summary>
        /// 出力候補リストを作成します。
        /// </summary>
        /// <param name="outputCandidateList">出力候補情報リスト</param>
        /// <param name="buOutputCondition">部科別出力指示</param>
        /// <param name="beCondition">共通条件</param>
        /// <param name="type">計算区分</param>
        /// <param name="beXComp">BEXComp</param>
        /// <param name="pastMonthRangeList">過年度月範囲情報リスト</param>
        private void CreateOutputCandidateList(List<BEOutputCandidate> outputCandidateList, BuOutputCondition buOutputCondition, BEAccCondition beCondition, CalculationType type, BEXComp beXComp, List<BEPastMonthRange> pastMonthRangeList)
        {
            PeriodDate calclatedDate = null;
            BEBudgetCondition beBudgetCondition = null;
            BEZanCalcCondition beZanCondition = null;
            // This switch only prepares the condition needed by the later existence check: a
            // budget condition for budget types, or a balance condition for Month and
            // CumulativeMonth dated as in the calculation. None stops here; Simulation and other
            // values fall through with neither condition set.
            switch (type)
            {
                case CalculationType.Budget1:
                case CalculationType.Budget2:
                case CalculationType.Budget3:
                case CalculationType.Budget4:
                case CalculationType.Budget5:
                case CalculationType.Budget6:
                case CalculationType.Budget7:
                case CalculationType.Budget8:
                case CalculationType.Budget9:
                case CalculationType.Budget10:
                case CalculationType.Budget11:
                case CalculationType.Budget12:
                case CalculationType.Budget13:
                case CalculationType.Budget14:
                case CalculationType.Budget15:
                case CalculationType.Budget16:
                case CalculationType.Budget17:
                case CalculationType.Budget18:
                case CalculationType.Budget19:
                case CalculationType.Budget20:
                case CalculationType.Budget21:
                case CalculationType.Budget22:
                case CalculationType.Budget23:
                case CalculationType.Budget24:
                case CalculationType.Budget25:
                case CalculationType.Budget26:
                case CalculationType.Budget27:
                case CalculationType.Budget28:
                case CalculationType.Budget29:
                case CalculationType.Budget30:
                    beBudgetCondition = CreateBudgetCondition(type);
                    if (beBudgetCondition == null)
                    {
                        return;
                    }
                    break;
                case CalculationType.Month:
                    // The Month balance condition uses the same widened period as the calculation,
                    // so the check looks at the data the report would read.
                    calclatedDate = FormatCalcDate(type, beXComp.MonthRanges, null, beCondition.CalcDateFrom, beCondition.CalcDateTo);
                    beZanCondition = CreateZanCalcCondition(beCondition, calclatedDate.DateFrom, calclatedDate.DateTo, YearBefore.Current);
                    if (beZanCondition == null)
                    {
                        return;
                    }
                    break;
                case CalculationType.CumulativeMonth:
                    // Without prior-year month ranges no candidates are added for the cumulative
                    // side.
                    if (pastMonthRangeList == null)
                    {
                        return;
                    }
                    calclatedDate = FormatCalcDate(type, beXComp.MonthRanges, pastMonthRangeList, beCondition.CalcDateFrom, beCondition.CalcDateTo);
                    beZanCondition = CreateZanCalcCondition(beCondition, calclatedDate.DateFrom, calclatedDate.DateTo, YearBefore.Before1Year);
                    if (beZanCondition == null)
                    {
                        return;
                    }
                    break;
                case CalculationType.None:
                    return;
            }

            // For whole-company output the caller's unit list is cleared and replaced by one
            // non-group entry with BuId 0. This changes the passed-in instruction, so the second
            // call for the other calculation type sees the same single entry.
            if (buOutputCondition.SelectType == SelectType.TotalCompany)
            {
                buOutputCondition.BuIdList.Clear();
                buOutputCondition.BuIdList.Add(new BuCondition()
                {
                    BuId = 0,
                    BuGroup = null,
                    IsGroup = false
                });
            }
            CreateOutputCandidateListCore(outputCandidateList, buOutputCondition, beCondition, beZanCondition, beBudgetCondition, type, beXComp);
        }
        private void CreateOutputCandidateListCore(List<BEOutputCandidate> outputCandidateList, BuOutputCondition buOutputCondition, BEAccCondition beCondition, BEZanCalcCondition beZanCondition, BEBudgetCondition beBudgetCondition, CalculationType type, BEXComp beXComp)
        {
            // Groups referenced by the instruction are loaded once and looked up by unit id for
            // every entry.
            Dictionary<int, BEBuGroup> beBuGroups = BCReportTool.LoadBuGroup(900, buOutputCondition);

            buOutputCondition.BuIdList.ForEach(delegate(BuCondition buCondition)
            {
                BEBuGroup beBuGroup = null;
                // A group entry is skipped when its group is not among the loaded groups or
                // expands to no units.
                if (buCondition.IsGroup)
                {
                    if (!beBuGroups.ContainsKey(buCondition.BuId))
                    {
                        return;
                    }

                    beBuGroup = beBuGroups[buCondition.BuId];
                    if (!beBuGroup.ExpandIdList.Any())
                    {
                        return;
                    }
                }

                // Existence checks run only when zero-yen output is not requested; with Is0Yen
                // set, every unit that passes the group checks becomes a candidate.
                if (!beCondition.OtherCondition.Is0Yen && type != CalculationType.Simulation)
                {
                    switch (type)
                    {
                        case CalculationType.None:
                            break;
                        case CalculationType.Simulation:
                            break;
                        case CalculationType.CumulativeMonth:
                        case CalculationType.Month:
                            if (!IsExistZan(beZanCondition, buCondition, beBuGroup, beXComp))
                            {
                                return;
                            }
                            break;
                        case CalculationType.Budget1:
                        case CalculationType.Budget2:
                        case CalculationType.Budget3:
                        case CalculationType.Budget4:
                        case CalculationType.Budget5:
                        case CalculationType.Budget6:
                        case CalculationType.Budget7:
                        case CalculationType.Budget8:
                        case CalculationType.Budget9:
                        case CalculationType.Budget10:
                        case CalculationType.Budget11:
                        case CalculationType.Budget12:
                        case CalculationType.Budget13:
                        case CalculationType.Budget14:
                        case CalculationType.Budget15:
                        case CalculationType.Budget16:
                        case CalculationType.Budget17:
                        case CalculationType.Budget18:
                        case CalculationType.Budget19:
                        case CalculationType.Budget20:
                        case CalculationType.Budget21:
                        case CalculationType.Budget22:
                        case CalculationType.Budget23:
                        case CalculationType.Budget24:
                        case CalculationType.Budget25:
                        case CalculationType.Budget26:
                        case CalculationType.Budget27:
                        case CalculationType.Budget28:
                        case CalculationType.Budget29:
                        case CalculationType.Budget30:
                            if (!IsExistBudget(beBudgetCondition, buCondition, beBuGroup))
                            {
                                return;
                            }
                            break;
                        default:
                            // Calculation types outside None, Simulation, Month, CumulativeMonth
                            // and Budget1 to Budget30 raise an argument exception.
                            throw new TormetoArgumentException("不正なCalculationTypeが指定されました。");
                    }
                }

                // A unit already added, judged by BuId and IsGroup, is not added again, so calling
                // this for Type1 and Type2 yields their union without duplicates.
                if (outputCandidateList.Exists(delegate(BEOutputCandidate outputCandidate) { return outputCandidate.Bu.BuId == buCondition.BuId && outputCandidate.Bu.IsGroup == buCondition.IsGroup; }))
                {
                    return;
                }

                // The candidate references the instruction's own BuCondition object, which
                // IsExistZan may already have given a BuGroup.
                outputCandidateList.Add(new BEOutputCandidate()
                {
                    Bu = buCondition
                });
            });
        }

        /// <summary>
        /// 残高が存在するかどうかを判定します。
        /// </summary>
        /// <param name="beZanCondition">残高計算条件</param>
        /// <param name="buCondition">部科主集計区分条件</param>
        /// <param name="beBuGroup">部科グループ</param>
        /// <param name="beXComp">BEXComp</param>
        /// <returns>true:存在する、false:存在しない</returns>
        private Boolean IsExistZan(BEZanCalcCondition beZanCondition, BuCondition buCondition, BEBuGroup beBuGroup, BEXComp beXComp)
        {
            // The shared balance condition is pointed at this unit's BuCondition object; for a
            // group, the loaded group is written onto that same object, so the caller's list entry
            // changes too.
            beZanCondition.BuCondition = buCondition;
            if (buCondition.IsGroup)
            {
                beZanCondition.BuCondition.BuGroup = beBuGroup;
            }

            var result = BCFactory.Instance.CreateBCZanCalcInternal().IsExist_Internal(beZanCondition, beXComp.Comp);
            // An error from the existence query counts as no data, so the unit is not offered.
            if (result.Status == BusinessStatus.Error || !result.BusinessValue)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 予算が存在するかどうかを判定します。
        /// </summary>
        /// <param name="beBudgetCondition">予算残高条件</param>
        /// <param name="buCondition">部科主集計区分条件</param>
        /// <param name="beBuGroup">部科グループ</param>
        /// <returns>true:存在する、false:存在しない</returns>
        private Boolean IsExistBudget(BEBudgetCondition beBudgetCondition, BuCondition buCondition, BEBuGroup beBuGroup)
        {
            List<Int32> buIdList = new List<Int32>();

            // A positive BuId checks that unit, or for a group every id in its expanded list;
            // otherwise budgets are counted with no unit filter.
            if (buCondition.BuId > 0)
            {
                if (buCondition.IsGroup)
                {
                    buIdList.AddRange(beBuGroup.ExpandIdList);
                }
                else
                {
                    buIdList.Add(buCondition.BuId);
                }


                // Ids are sent in chunks of at most 2000 per count query: 4500 ids give three
                // queries over 0–1999, 2000–3999 and 4000–4499. The loop stops at the first chunk
                // with a positive count, and returns false on the first error.
                for (Int32 i = 0, count = buIdList.Count; (i * 2000) < count; i++)
                {
                    beBudgetCondition.BuIdCollection.Clear();
                    Int32 rangePos = i * 2000;
                    Int32 rangeCount = 2000;
                    if ((rangePos + rangeCount) > count)
                    {
                        rangeCount = count - rangePos;
                    }
                    // BuId is reset and the chunk travels through BuIdCollection with the In
                    // operator; the collection is cleared at the start of each round, so chunks
                    // never pile up.
                    beBudgetCondition.BuId = 0;
                    beBudgetCondition.BuIdCollection.AddRange(buIdList.GetRange(rangePos, rangeCount));
                    beBudgetCondition.BuIdOperator = WhereQueryOperator.In;
                    var result = BCFactory.Instance.CreateBCBudget().GetCount(beBudgetCondition);
                    if (result.Status == BusinessStatus.Error)
                    {
                        return false;
                    }
                    else if (result.BusinessValue > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                // Without a unit id the count covers all units, and a count of zero or less means
                // no budget.
                beBudgetCondition.BuIdOperator = WhereQueryOperator.None;
                var result = BCFactory.Instance.CreateBCBudget().GetCount(beBudgetCondition);
                if (result.Status == BusinessStatus.Error)
                {
                    return false;
                }
                else if (result.BusinessValue <= 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 予算条件エンティティを作成します。
        /// </summary>
        /// <param name="type">計算区分</param>
        /// <returns>予算条件エンティティ</returns>
        private BEBudgetCondition CreateBudgetCondition(CalculationType type)
        {
            BEBudgetCondition beBudgetCondition = new BEBudgetCondition();

            // Only BudgetType is set here; IsExistBudget fills the unit filter later. Non-budget
            // types leave BudgetType as constructed.
            switch (type)
            {
                case CalculationType.Budget1:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType1;
                    break;
                case CalculationType.Budget2:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType2;
                    break;
                case CalculationType.Budget3:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType3;
                    break;
                case CalculationType.Budget4:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType4;
                    break;
                case CalculationType.Budget5:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType5;
                    break;
                case CalculationType.Budget6:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType6;
                    break;
                case CalculationType.Budget7:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType7;
                    break;
                case CalculationType.Budget8:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType8;
                    break;
                case CalculationType.Budget9:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType9;
                    break;
                case CalculationType.Budget10:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType10;
                    break;
                case CalculationType.Budget11:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType11;
                    break;
                case CalculationType.Budget12:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType12;
                    break;
                case CalculationType.Budget13:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType13;
                    break;
                case CalculationType.Budget14:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType14;
                    break;
                case CalculationType.Budget15:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType15;
                    break;
                case CalculationType.Budget16:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType16;
                    break;
                case CalculationType.Budget17:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType17;
                    break;
                case CalculationType.Budget18:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType18;
                    break;
                case CalculationType.Budget19:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType19;
                    break;
                case CalculationType.Budget20:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType20;
                    break;
                case CalculationType.Budget21:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType21;
                    break;
                case CalculationType.Budget22:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType22;
                    break;
                case CalculationType.Budget23:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType23;
                    break;
                case CalculationType.Budget24:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType24;
                    break;
                case CalculationType.Budget25:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType25;
                    break;
                case CalculationType.Budget26:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType26;
                    break;
                case CalculationType.Budget27:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType27;
                    break;
                case CalculationType.Budget28:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType28;
                    break;
                case CalculationType.Budget29:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType29;
                    break;
                case CalculationType.Budget30:
                    beBudgetCondition.BudgetType = BudgetType.BudgetType30;
                    break;
            }

            return beBudgetCondition;
        }

        #endregion

        /// <summary>
        /// 名称格納クラス
        /// </summary>
        private class ItemNames
        {
            /// <summary>
            /// Holds the company's default account attribute pattern; in the medical application
            /// type, 1 or 2 selects one medical label set and 3 the other.
            /// </summary>
            private Int32 DataPattern
            {
                get;
                set;
            }


            public ItemNames(Int32 dataPattern)
            {
                this.DataPattern = dataPattern;
            }

            /// <summary>
            /// Both pattern checks throw when the application type is Own; the label properties
            /// only call them from their Medical branch.
            /// </summary>
            private Boolean Is病院会計準則()
            {
                if (ApplicationInfo.Type == ApplicationType.Own)
                {
                    throw AccExceptionFactory.CreateInvalidOperationException("Type");
                }

                return (DataPattern == 1) ||
                    (DataPattern == 2);
            }

            private Boolean Is医療法人会計基準()
            {
                if (ApplicationInfo.Type == ApplicationType.Own)
                {
                    throw AccExceptionFactory.CreateInvalidOperationException("Type");
                }

                return DataPattern == 3;
            }

            /// <summary>
            /// 売上高の名称
            /// </summary>
            public String Sales
            {
                // Acc20 and Own share the general label; Medical chooses by DataPattern and throws
                // for any pattern other than 1, 2 or 3; any other application type raises an
                // invalid-enum exception. Each application-dependent label below follows this same
                // switch.
                get
                {
                    switch (ApplicationInfo.Type)
                    {
                        case ApplicationType.Acc20:
                        case ApplicationType.Own:
                            return "売上高";
                        case ApplicationType.Medical:
                            if (this.Is病院会計準則())
                            {
                                return "医業収益";
                            }
                            else if (this.Is医療法人会計基準())
                            {
                                return "事業収益";
                            }
                            else
                            {
                                throw AccExceptionFactory.CreateArgumentException("DataPattern");
                            }
                        default:
                            throw AccExceptionFactory.CreateInvalidEnumException("ApplicationType");
                    }
                }
            }

            /// <summary>
            /// 変動費の名称
            /// </summary>
            public String VariableCost
            {
                // Fixed labels are the same for every application type.
                get { return "変動費"; }
            }

            /// <summary>
            /// 変動費(売)の名称
            /// </summary>
            public String VariableCost_CostOfSales
            {
                get { return "変動売上原価"; }
            }

            /// <summary>
            /// 変動費(販)の名称
            /// </summary>
            public String VariableCost_SalesExpense
            {
                get
                {
                    switch (ApplicationInfo.Type)
                    {
                        case ApplicationType.Acc20:
                        case ApplicationType.Own:
                            return "変動販売費及び一般管理費";
                        case ApplicationType.Medical:
                            if (this.Is病院会計準則())
                            {
                                return "変動医業費用";
                            }
                            else if (this.Is医療法人会計基準())
                            {
                                return "変動事業費用";
                            }
                            else
                            {
                                throw AccExceptionFactory.CreateArgumentException("DataPattern");
                            }
                        default:
                            throw AccExceptionFactory.CreateInvalidEnumException("ApplicationType");
                    }
                }
            }

            /// <summary>
            /// 固定費の名称
            /// </summary>
            public String FixedCost
            {
                // This label is also what CreateBreakEvenPoint matches to choose the fixed-cost
                // subtotal rule, so changing it changes which row subtracts non-operating income.
                get { return "固定費"; }
            }

            /// <summary>
            /// 固定費(売)の名称
            /// </summary>
            public String FixedCost_CostOfSales
            {
                get { return "固定売上原価"; }
            }

            /// <summary>
            /// 固定費(販)の名称
            /// </summary>
            public String FixedCost_SalesExpense
            {
                get
                {
                    switch (ApplicationInfo.Type)
                    {
                        case ApplicationType.Acc20:
                        case ApplicationType.Own:
                            return "固定販売費及び一般管理費";
                        case ApplicationType.Medical:
                            if (this.Is病院会計準則())
                            {
                                return "固定医業費用";
                            }
                            else if (this.Is医療法人会計基準())
                            {
                                return "固定事業費用";
                            }
                            else
                            {
                                throw AccExceptionFactory.CreateArgumentException("DataPattern");
                            }
                        default:
                            throw AccExceptionFactory.CreateInvalidEnumException("ApplicationType");
                    }
                }
            }

            /// <summary>
            /// 営業利益の名称
            /// </summary>
            public String OperatingIncome
            {
                get
                {
                    switch (ApplicationInfo.Type)
                    {
                        case ApplicationType.Acc20:
                        case ApplicationType.Own:
                            return "営業利益";
                        case ApplicationType.Medical:
                            if (this.Is病院会計準則())
                            {
                                return "医業利益";
                            }
                            else if (this.Is医療法人会計基準())
                            {
                                return "事業利益";
                            }
                            else
                            {
                                throw AccExceptionFactory.CreateArgumentException("DataPattern");
                            }
                        default:
                            throw AccExceptionFactory.CreateInvalidEnumException("ApplicationType");
                    }
                }
            }

            /// <summary>
            /// 営業外収益の名称
            /// </summary>
            public String NonOperatingIncome
            {
                // This label doubles as a key: CreateFixedCostSubtotalRow subtracts the section
                // whose name equals it, so it must differ from every other fixed-cost section
                // label.
                get
                {
                    switch (ApplicationInfo.Type)
                    {
                        case ApplicationType.Acc20:
                        case ApplicationType.Own:
                            return "営業外収益";
                        case ApplicationType.Medical:
                            if (this.Is病院会計準則())
                            {
                                return "医業外収益";
                            }
                            else if (this.Is医療法人会計基準())
                            {
                                return "事業外収益";
                            }
                            else
                            {
                                throw AccExceptionFactory.CreateArgumentException("DataPattern");
                            }
                        default:
                            throw AccExceptionFactory.CreateInvalidEnumException("ApplicationType");
                    }
                }
            }

            /// <summary>
            /// 営業外費用の名称
            /// </summary>
            public String NonOperatingExpense
            {
                get
                {
                    switch (ApplicationInfo.Type)
                    {
                        case ApplicationType.Acc20:
                        case ApplicationType.Own:
                            return "営業外費用";
                        case ApplicationType.Medical:
                            if (this.Is病院会計準則())
                            {
                                return "医業外費用";
                            }
                            else if (this.Is医療法人会計基準())
                            {
                                return "事業外費用";
                            }
                            else
                            {
                                throw AccExceptionFactory.CreateArgumentException("DataPattern");
                            }
                        default:
                            throw AccExceptionFactory.CreateInvalidEnumException("ApplicationType");
                    }
                }
            }

            /// <summary>
            /// 経常利益の名称
            /// </summary>
            public String OrdinaryIncome
            {
                get { return "経常利益"; }
            }

            /// <summary>
            /// 損益分岐点売上高の名称
            /// </summary>
            public String BreakEvenPoint
            {
                // Used only as the placeholder row name in CreateBreakEvenPointList; no break-even
                // amount is computed in this class.
                get
                {
                    switch (ApplicationInfo.Type)
                    {
                        case ApplicationType.Acc20:
                        case ApplicationType.Own:
                            return "損益分岐点売上高";
                        case ApplicationType.Medical:
                            if (this.Is病院会計準則())
                            {
                                return "損益分岐点医業収益";
                            }
                            else if (this.Is医療法人会計基準())
                            {
                                return "損益分岐点事業収益";
                            }
                            else
                            {
                                throw AccExceptionFactory.CreateArgumentException("DataPattern");
                            }
                        default:
                            throw AccExceptionFactory.CreateInvalidEnumException("ApplicationType");
                    }
                }
            }

            /// <summary>
            /// 限界利益率の名称
            /// </summary>
            public String ContributionMarginRatio
            {
                get { return "限界利益率"; }
            }

            /// <summary>
            /// 変動比率の名称
            /// </summary>
            public String VariableCostRatio
            {
                get { return "変動比率"; }
            }

            /// <summary>
            /// 損益分岐点比率の名称
            /// </summary>
            public String BreakEvenPointRatio
            {
                get { return "損益分岐点比率"; }
            }

            /// <summary>
            /// 安全余裕率の名称
            /// </summary>
            public String MarginOfSafetyRatio
            {
                get { return "安全余裕率"; }
            }
        }
    }
}
