/*
 * Builds the budget analysis report creator and works out which business units can be offered as
 * output candidates for that report. To build the creator, it loads company term data, runs the
 * budget comparison calculation over the whole term month by month, and reads the cached budget
 * slips. When the condition asks for journal classes from the beginning, it also fetches current
 * cumulative balances, prior-year cumulative balances and prior-year full-term balances, each
 * through a cloned condition whose dates are remapped onto the previous term's month ranges. For
 * candidates, it syncs the unit-group cache, validates the condition, gathers term data into a
 * container, then tests each unit for budget slips or balances. Query failures come back as result
 * objects, while missing cache entries or a malformed condition raise exceptions.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 予算対比表(予算伝票と残高伝票)コンテキスト
    /// </summary>
    internal partial class BCBudgetComparisonReportMethodContext : BCReportMethodContext
    {
        #region 予算分析表出力帳票作成者インスタンス作成
        /// <summary>
        /// Entry point for the creator. Each early exit still returns a creator, built from the
        /// failing result, so callers always receive a creator and must check its status rather
        /// than expect null.
        /// </summary>
        private BudgetAnalysisReportCreator CreateBudgetAnalysisReportCreator(OutputSheetTypeFlags sheetTypeFlags)
        {
            // When the company term data cannot be retrieved, the creator is built from the shared
            // BusinessResult, which is expected to already carry the failure.
            if (!RetrieveXComp())
            {
                return new BudgetAnalysisReportCreator(BusinessResult);
            }

            #region 予算比較表計算結果取得
            // The comparison figures are computed over the full term with monthly intervals,
            // independent of the interval the user selected; see
            // CreateBudgetComparisonReportCalculationCondition.
            BIBudgetComparisonReportResult budgetComparisonResult = CalcBudgetComparisonReport(sheetTypeFlags, XComp);
            if (budgetComparisonResult.Status == BusinessStatus.Error)
            {
                return new BudgetAnalysisReportCreator(budgetComparisonResult);
            }
            #endregion

            #region 「予算伝票」キャッシュ取得
            // The budget slip cache must have been filled before this call; a null list is treated
            // as an invalid state and throws instead of producing an empty report.
            List<BEBudgetReport> budgetReportCollection = CacheToolFactory.CreateBudgetReportCacheTool().Get(CallContextAccessor.GetBPContext());
            if (budgetReportCollection == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
            }
            #endregion

            BEAccCondition condition = CastToAccCondition();
            // Without the from-beginning journal class flag, the creator gets only the comparison
            // result and budget slips. With the flag, the overload below adds the three balance
            // lists and the account master.
            if (!condition.OtherCondition.IncludesJournalClassFromBegin)
            {
                return new BudgetAnalysisReportCreator(XComp, condition, budgetComparisonResult, budgetReportCollection);
            }
            return CreateBudgetAnalysisReportCreator(XComp, condition, budgetComparisonResult, budgetReportCollection);
        }

        private BudgetAnalysisReportCreator CreateBudgetAnalysisReportCreator(
            BEXComp xComp,
            BEAccCondition condition,
            BIBudgetComparisonReportResult budgetComparisonResult,
            IEnumerable<BEBudgetReport> budgetReportCollection
        )
        {
            // Exactly one interval is required, because IsLastMonth and the date adjustments read
            // only IntervalList[0]. Both an empty list and a multi-interval list are rejected
            // here.
            if (condition.IntervalList.Count != 1)
            {
                throw AccExceptionFactory.CreateInvalidOperationException("条件指示の推移間隔リスト");
            }

            #region 実査条件生成
            BPContext bpContext = CallContextAccessor.GetBPContext();
            // Work on a clone so that attaching the unit group and later date changes never leak
            // into the context's own condition, which is still passed to the creator unchanged.
            BEAccCondition tmpCondition = condition.Clone();
            if (condition.BuCondition.IsGroup)
            {
                // For a group condition, BuId holds the group id. The cached group must match that
                // id, otherwise GetBuGroupByCache throws.
                tmpCondition.BuCondition.BuGroup = GetBuGroupByCache(bpContext, condition.BuCondition.BuId);
            }

            #region 集計残高
            // Current-year cumulative balances run from the term start through the end of the
            // selected interval.
            BusinessEntityResult<List<BEZanCalc>> totalZanCalcListBudgetAnalysis = GetKmkTotalZanCalcListBudgetAnalysis(tmpCondition, XComp);
            if (totalZanCalcListBudgetAnalysis.Status == BusinessStatus.Error)
            {
                return new BudgetAnalysisReportCreator(totalZanCalcListBudgetAnalysis);
            }
            #endregion
            #region 集計前年残高
            // The past term may be null. The prior-year helpers then return an empty list instead
            // of querying.
            BEPastCompTerm pastCompTerm = CacheToolFactory.CreatePastCompTermTool().Get(bpContext);
            BusinessEntityResult<List<BEZanCalc>> totalPrevZanCalcListBudgetAnalysis = GetPrevKmkTotalZanCalcListBudgetAnalysis(
                tmpCondition,
                XComp,
                pastCompTerm
            );
            if (totalPrevZanCalcListBudgetAnalysis.Status == BusinessStatus.Error)
            {
                return new BudgetAnalysisReportCreator(totalPrevZanCalcListBudgetAnalysis);
            }
            #endregion
            #region 集計前年当月見込残高

            BusinessEntityResult<List<BEZanCalc>> budgetAnalysisPredictionPrevKmkTotalZanCalcList;
            // When the selected interval ends on the term end date, the prior-year cumulative
            // query and the prior-year full-term query use the same to-date and therefore the same
            // range, so the first result is reused instead of running the query twice.
            if (IsLastMonth(xComp, condition))
            {
                budgetAnalysisPredictionPrevKmkTotalZanCalcList = totalPrevZanCalcListBudgetAnalysis;
            }
            else
            {
                budgetAnalysisPredictionPrevKmkTotalZanCalcList = GetBudgetAnalysisPredictionPrevKmkTotalZanCalcList(
                    tmpCondition,
                    XComp,
                    pastCompTerm
                );
                if (budgetAnalysisPredictionPrevKmkTotalZanCalcList.Status == BusinessStatus.Error)
                {
                    return new BudgetAnalysisReportCreator(budgetAnalysisPredictionPrevKmkTotalZanCalcList);
                }
            }
            #endregion
            #endregion

            #region 「科目」キャッシュ取得
            // The account master list is read from the cache as-is and handed to the creator
            // alongside the three balance lists.
            List<BEKmk> kmkCollection = CacheToolFactory.CreateKmksCacheTool().Get(bpContext);
            #endregion

            return new BudgetAnalysisReportCreator(
                XComp,
                condition,
                budgetComparisonResult,
                budgetReportCollection,
                kmkCollection,
                totalZanCalcListBudgetAnalysis.Target,
                totalPrevZanCalcListBudgetAnalysis.Target,
                budgetAnalysisPredictionPrevKmkTotalZanCalcList.Target
            );
        }

        private BEBuGroup GetBuGroupByCache(BPContext bpContext, int buGroupId)
        {
            // Only one unit group is cached per context, so a cached group with a different id
            // than the one asked for counts as missing.
            BEBuGroup buGroup = CacheToolFactory.CreateBuGroupCacheTool().Get(bpContext);
            if (buGroup == null || buGroup.Id != buGroupId)
            {
                throw AccExceptionFactory.CreateInvalidOperationException("buGroup");
            }
            return buGroup;
        }

        private bool IsLastMonth(BEXComp xComp, BEAccCondition condition)
        {
            // Compares only the end of the single selected interval with the term end date. The
            // start of the interval plays no part.
            if (xComp.Comp.EndDate == condition.IntervalList[0].DateTo)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 予算比較表計算
        private BIBudgetComparisonReportResult CalcBudgetComparisonReport(OutputSheetTypeFlags sheetTypeFlags, BEXComp xComp)
        {
            // The original condition is read only for its analysis type, which decides the third
            // argument.
            BEAccCondition originalCondition = CastToAccCondition();

            // The third argument is true only for the analysis type that also includes the prior
            // year's results. The calculation condition is a modified clone, so the context's
            // condition stays untouched.
            BIBudgetComparisonReportResult budgetComparisonReportResult = BCFactory.Instance
                                                                                    .CreateBCBudgetComparisonReportInternal()
                                                                                    .CalculateOutput_Internal(CreateBudgetComparisonReportCalculationCondition(xComp),
                                                                                                                sheetTypeFlags,
                                                                                                                originalCondition.BudgetAnalysisType == BudgetAnalysisType.BudgetAndThisYearResultAndPrevResult,
                                                                                                                true,
                                                                                                                true);
            if (budgetComparisonReportResult.Status == BusinessStatus.Error)
            {
                // Copies the failure into the shared BusinessResult, keeping the three characters
                // of the inner error code that start at index 8. The inner code must therefore be
                // at least 11 characters long, or Substring throws ArgumentOutOfRangeException.
                // The inner result is kept for reference.
                BusinessResult.SetErrorInfo(budgetComparisonReportResult.ErrorCode.Substring(8, 3), budgetComparisonReportResult.ErrorMessage);
                BusinessResult.InnerResult = budgetComparisonReportResult;
            }
            return budgetComparisonReportResult;
        }

        private BEAccCondition CreateBudgetComparisonReportCalculationCondition(BEXComp xComp)
        {
            if (xComp == null)
            {
                // The argument name passed to the exception is run through the organization text
                // replacement before use.
                throw AccExceptionFactory.CreateArgumentNullException(BaseFramework.Menu.Organization.ReplaceCompanyText("会社基本情報(月度範囲)"));
            }

            BEAccCondition tmpCondition = CastToAccCondition().Clone();
            // 月度のデータ取得に影響するプロパティー群
            tmpCondition.CalcDateFrom = xComp.Comp.StartDate;
            // Calculation spans the whole term regardless of the dates the user chose, so the
            // comparison has a column for every month.
            tmpCondition.CalcDateTo = xComp.Comp.EndDate;
            tmpCondition.IntervalType = IntervalType.Month;
            // One interval per active month range. With ranges whose State flags are true, false
            // and true, the list has two intervals.
            tmpCondition.IntervalList = CreateIntervalList(xComp.MonthRanges);
            // Is0Yen is forced on and the from-beginning flag is forced off for this calculation
            // only. The creator still receives the original condition, where the flag may be on.
            tmpCondition.OtherCondition.Is0Yen = true;
            tmpCondition.OtherCondition.IncludesJournalClassFromBegin = false;
            return tmpCondition;
        }
        #endregion

        #region ZanCalc
        private BusinessEntityResult<List<BEZanCalc>> GetKmkTotalZanCalcListBudgetAnalysis(BEAccCondition condition, BEXComp xComp)
        {
            // The date range is adjusted first, and the result is then turned into a balance query
            // for the current year.
            BEZanCalcCondition zanCalcCondition = CreateTotalZanCalcConditionBasedAccCondition(GetAjdustedTotalCalcDateCondition(condition, xComp));
            return GetTotalZanCalcList(zanCalcCondition, xComp.Comp);
        }

        private BEAccCondition GetAjdustedTotalCalcDateCondition(BEAccCondition condition, BEXComp xComp)
        {
            BEAccCondition tmpCondition = condition.Clone();
            // 月度のデータ取得に影響するプロパティー群
            tmpCondition.CalcDateFrom = xComp.Comp.StartDate;
            // Cumulative to-date range: if the term starts in month 1 and the selected interval
            // ends in month 3, the query covers months 1 through 3. Reads IntervalList[0], so the
            // list must not be empty.
            tmpCondition.CalcDateTo = condition.IntervalList[0].DateTo;
            return tmpCondition;
        }

        private BusinessEntityResult<List<BEZanCalc>> GetPrevKmkTotalZanCalcListBudgetAnalysis(
            BEAccCondition condition,
            BEXComp xComp,
            BEPastCompTerm pastCompTerm
        )
        {
            // The prior-year range is mapped from the term start through the end of the selected
            // interval. The skip check below runs on the adjusted dates, so a mapping that yields
            // empty dates means no query.
            BEAccCondition tmpConditon = GetAjdustedTotalPrevCalcDateCondition(
                condition,
                condition.IntervalList[0].DateTo,
                xComp,
                pastCompTerm
            );

            // 取得不要な場合
            if (!RequiresPrevZanCalc(tmpConditon, pastCompTerm))
            {
                // Skipping returns a successful result with an empty list rather than null, so
                // callers can pass Target to the creator directly.
                return new BusinessEntityResult<List<BEZanCalc>>
                {
                    Target = new List<BEZanCalc>()
                };
            }

            // The same shape of balance query as for the current year, but flagged for one year
            // earlier.
            BEZanCalcCondition zanCalcCondition = CreateTotalZanCalcConditionBasedAccCondition(tmpConditon, YearBefore.Before1Year);
            return GetTotalZanCalcList(zanCalcCondition, xComp.Comp);
        }

        private bool RequiresPrevZanCalc(BEAccCondition condition, BEPastCompTerm pastCompTerm)
        {
            // 予算分析表の前年集計として出力する残高が存在しない場合
            if (condition.BudgetAnalysisType == BudgetAnalysisType.BudgetAndThisYearResult)
            {
                return false;
            }

            // 前年度会計期間が存在しない場合
            if (pastCompTerm == null)
            {
                return false;
            }

            // 前年度の月度範囲が指定されていない場合
            if (pastCompTerm.PastMonthRangeList.Count == 0)
            {
                return false;
            }

            // 計算日範囲が設定されていない場合
            if (condition.CalcDateFrom == IntDate.Empty || condition.CalcDateTo == IntDate.Empty)
            {
                return false;
            }
            return true;
        }

        private BEAccCondition GetAjdustedTotalPrevCalcDateCondition(
            BEAccCondition condition,
            IntDate currentCalcToDate,
            BEXComp xComp,
            BEPastCompTerm pastCompTerm
        )
        {
            // Each end of the range is mapped separately through the month number it falls in. An
            // end that cannot be mapped falls back to the matching boundary of the past term. If
            // neither end maps, both dates are set to Empty.
            BEAccCondition tmpCondition = condition.Clone();
            // 月度のデータ取得に影響するプロパティー群
            IntDate prevCalcFromDate = GetPrevCalcFromDate(xComp, pastCompTerm);
            IntDate prevCalcToDate = GetTotalPrevCalcToDate(currentCalcToDate, xComp, pastCompTerm);
            // When both ends are empty, the dates are left empty on purpose. RequiresPrevZanCalc
            // and ExistsPrevZan treat that as nothing to fetch.
            if (prevCalcFromDate == IntDate.Empty && prevCalcToDate == IntDate.Empty)
            {
                tmpCondition.CalcDateFrom = IntDate.Empty;
                tmpCondition.CalcDateTo = IntDate.Empty;
            }
            else if (prevCalcFromDate == IntDate.Empty)
            {
                // Only the start failed to map, so the range starts at the past term's start date,
                // passed through GetPrevCalcDate like the mapped dates.
                tmpCondition.CalcDateFrom = GetPrevCalcDate(pastCompTerm.StartDate);
                tmpCondition.CalcDateTo = prevCalcToDate;
            }
            else if (prevCalcToDate == IntDate.Empty)
            {
                tmpCondition.CalcDateFrom = prevCalcFromDate;
                // Only the end failed to map, so the range ends at the past term's end date,
                // passed through the same conversion.
                tmpCondition.CalcDateTo = GetPrevCalcDate(pastCompTerm.EndDate);
            }
            else
            {
                tmpCondition.CalcDateFrom = prevCalcFromDate;
                tmpCondition.CalcDateTo = prevCalcToDate;
            }
            return tmpCondition;
        }

        private IntDate GetPrevCalcFromDate(BEXComp xComp, BEPastCompTerm pastCompTerm)
        {
            if (pastCompTerm == null || pastCompTerm.PastMonthRangeList.Count == 0)
            {
                return IntDate.Empty;
            }

            // Month-number matching: the current term start is looked up in the current month
            // ranges to get its month number. The past term's range with that same number supplies
            // the start date. If the start lies in month 1, the past term's month 1 range is used.
            int month = MonthRangeTool.GetContainMonth(xComp.MonthRanges, xComp.Comp.StartDate);
            PeriodDate period = MonthRangeTool.GetContainPeriod(pastCompTerm.PastMonthRangeList, month);

            // 前年度会計期限の月度範囲に含まれていない場合
            if (period == null)
            {
                // The month number has no range in the past term, so the caller must fall back to
                // the past term's start date.
                return IntDate.Empty;
            }

            return GetPrevCalcDate(period.DateFrom);
        }

        private IntDate GetPrevCalcDate(IntDate date)
        {
            // Keeps only the year and month of the given date and passes 0 as the day. Both ends
            // of every prior-year range go through this.
            return new IntDate(date.Year, date.Month, 0);
        }

        private IntDate GetTotalPrevCalcToDate(IntDate currentCalcToDate, BEXComp xComp, BEPastCompTerm pastCompTerm)
        {
            if (pastCompTerm == null || pastCompTerm.PastMonthRangeList.Count == 0)
            {
                return IntDate.Empty;
            }

            // The same month-number mapping as GetPrevCalcFromDate, but for the given to-date,
            // returning the matched range's end.
            int month = MonthRangeTool.GetContainMonth(xComp.MonthRanges, currentCalcToDate);
            PeriodDate period = MonthRangeTool.GetContainPeriod(pastCompTerm.PastMonthRangeList, month);

            // 前年度会計期限の月度範囲に含まれていない場合
            if (period == null)
            {
                return IntDate.Empty;
            }

            return GetPrevCalcDate(period.DateTo);
        }

        private BusinessEntityResult<List<BEZanCalc>> GetBudgetAnalysisPredictionPrevKmkTotalZanCalcList(
            BEAccCondition condition,
            BEXComp xComp,
            BEPastCompTerm pastCompTerm
        )
        {
            // The to-date is the current term's end, so the prior-year range covers every past
            // month that maps onto the full current term, not just up to the selected interval.
            BEAccCondition tmpConditon = GetAjdustedTotalPrevCalcDateCondition(
                condition,
                xComp.Comp.EndDate,
                xComp,
                pastCompTerm
            );

            // 取得不要な場合
            if (!RequiresPrevZanCalc(tmpConditon, pastCompTerm))
            {
                return new BusinessEntityResult<List<BEZanCalc>>
                {
                    Target = new List<BEZanCalc>()
                };
            }

            // Only the to-date differs from GetPrevKmkTotalZanCalcListBudgetAnalysis. The balance
            // query itself is built the same way.
            BEZanCalcCondition zanCalcCondition = CreateTotalZanCalcConditionBasedAccCondition(
                                                        tmpConditon,
                                                        YearBefore.Before1Year
                                                    );
            return GetTotalZanCalcList(zanCalcCondition, xComp.Comp);
        }

        /// <summary>
        /// The year defaults to the current year, and the prior-year callers pass Before1Year.
        /// Balances are always account totals of registered data, starting at the blank-slip
        /// journal class and ending at the condition's upper class.
        /// </summary>
        private BEZanCalcCondition CreateTotalZanCalcConditionBasedAccCondition(BEAccCondition condition, YearBefore yearBefore = YearBefore.Current)
        {
            // The nested BuCondition initializer has no new, so it assigns into the BuCondition
            // instance that the BEZanCalcCondition constructor creates. That member must already
            // be non-null.
            return new BEZanCalcCondition()
            {
                BuCondition =
                {
                    BuId = condition.BuCondition.BuId,
                    IsGroup = condition.BuCondition.IsGroup,
                    BuGroup = condition.BuCondition.BuGroup
                },
                DataType = DataTypeForZanCalc.Registed,
                CalcTypes = CalcTypeForZanCalcFlags.Kmk,
                CalcWay = CalcWayForZanCalc.Total,
                IsInTax = condition.OtherCondition.IsInTax,
                JournalClassFrom = JournalClass.BlankSlip,
                JournalClassTo = condition.JournalClassTo,
                KmkAttributeType = KmkAttributeType.All,
                ManageClassTypes = condition.ManageClassType,
                IsDateClass = true,
                CalcDateFrom = condition.CalcDateFrom,
                CalcDateTo = condition.CalcDateTo,
                YearBefore = yearBefore
            };
        }
        #endregion

        private static List<PeriodDate> CreateIntervalList(IEnumerable<BEMonthRange> monthRangeCollection)
        {
            // A null or empty month range collection throws. A collection whose ranges are all
            // inactive passes this check and yields an empty interval list.
            if (monthRangeCollection == null || monthRangeCollection.Count() == 0)
            {
                throw AccExceptionFactory.CreateInvalidOperationException("月度範囲のコレクション");
            }

            List<PeriodDate> intervalList = new List<PeriodDate>();
            foreach (BEMonthRange tmpMonthRange in monthRangeCollection)
            {
                // Only ranges whose State flag is set become intervals. The others are skipped
                // without error.
                if (tmpMonthRange.State)
                {
                    intervalList.Add(new PeriodDate() { DateFrom = tmpMonthRange.FromDate, DateTo = tmpMonthRange.ToDate });
                }
            }
            return intervalList;
        }

        #region ログイン対象部署出力可能チェック
        /// <summary>
        /// ログイン対象部署の中から出力指示できる部署を探し出す
        /// ※ メソッド名は、品名をとって作成するが、本サービスで名前には明示されていないログイン対象部署の情報を扱う。
        /// </summary>
        /// <param name="buOutputCondition"></param>
        /// <returns></returns>
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidateBudgetAnalysisReport(BuOutputCondition buOutputCondition)
        {
            // Order matters: the unit-group cache is synced before validation and master loading,
            // because the candidate checks read unit groups.
            BusinessResult syncResult = SyncCacheMasterBudgetAnalysisReport();
            if (syncResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(syncResult);
                // The double cast through object compiles for any type. It succeeds at runtime
                // only when the context's BusinessResult instance really is a BusinessEntityResult
                // of a candidate list.
                return (BusinessEntityResult<List<BEOutputCandidate>>)(object)BusinessResult;
            }

            // Validation failures are expected to have been recorded in BusinessResult by
            // CheckConstraints, which is why BusinessResult is returned here without calling
            // SetAccConstraintError.
            if (ValidateConstraintsFindOutputCandidateBudgetAnalysisReport(buOutputCondition).Status == BusinessStatus.Error)
            {
                return (BusinessEntityResult<List<BEOutputCandidate>>)(object)BusinessResult;
            }

            var masterContainer = GetBudgetAnalysisFindOutputCandidateRelationMasterContainer(buOutputCondition);
            if (masterContainer.BusinessResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(masterContainer.BusinessResult);
                return (BusinessEntityResult<List<BEOutputCandidate>>)(object)BusinessResult;
            }

            // Evaluates every unit in the request. A failure on any unit ends the loop and is
            // reported as a constraint error.
            var businessEntityResult = GetBudgetAnalysisOutputCandidateList(masterContainer, buOutputCondition);
            if (businessEntityResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(businessEntityResult);
            }
            return businessEntityResult;
        }

        public BusinessResult SyncCacheMasterBudgetAnalysisReport()
        {
            // Only the unit-group cacher is registered, so only unit-group masters are synced
            // before the candidate search.
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher()
            {
                SyncCachers =
                {
                    new BuGroupSyncCacher()
                }
            };
            syncCacher.SyncCacheLocalMasters();
            return syncCacher.Result;
        }

        public virtual BusinessResult ValidateConstraintsFindOutputCandidateBudgetAnalysisReport(BuOutputCondition buOutputCondition)
        {
            // The condition is cast with as, so it may be null. The not-null constraint is listed
            // first, and the lambda delays the report-specific validation until the constraint
            // runs it.
            BEAccCondition condition = Condition as BEAccCondition;
            List<IBusinessConstraint> constraintCollection = new List<IBusinessConstraint>()
            {
                new ExceptionConstraintConditionNotNull(),
                new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition),
                new ExceptionConstraintCondition(() => condition.Validate_BudgetAnalysisReport(false)),
                new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"),
            };
            return CheckConstraints(constraintCollection);
        }

        private BudgetAnalysisFindOutputCandidateRelationMasterContainer GetBudgetAnalysisFindOutputCandidateRelationMasterContainer(
            BuOutputCondition buOutputCondition
        )
        {
            BudgetAnalysisFindOutputCandidateRelationMasterContainer masterContainer =
                new BudgetAnalysisFindOutputCandidateRelationMasterContainer();
            // 常に出力する帳票の場合
            if (RequiresAlwaysOutput())
            {
                return masterContainer;
            }

            // The && binds tighter than ||: this fails when company data is missing, or when
            // prior-year results are included and the previous past term cannot be loaded.
            if (!RetrieveXComp() || ContainsPrevResult() && !RetrievePreviousPastCompTerm())
            {
                // Each failing retrieval is expected to have written a message. An empty message
                // means the failure went unreported, which is treated as an invalid state.
                if (String.IsNullOrEmpty(BusinessResult.ErrorMessage))
                {
                    throw AccExceptionFactory.CreateInvalidOperationException("業務要求結果");
                }
                masterContainer.BusinessResult = BusinessResult;
                return masterContainer;
            }

            masterContainer.SetXComp(XComp);
            masterContainer.SetPastCompTerm(PastCompTerm);

            // Loads the unit groups for the requested units into a dictionary, which
            // RequiresOutputs reads through GetBuGroup.
            masterContainer.SetBuGroupDictionary(BCReportTool.LoadBuGroup(900, buOutputCondition));
            return masterContainer;
        }

        private BusinessEntityResult<List<BEOutputCandidate>> GetBudgetAnalysisOutputCandidateList(
            BudgetAnalysisFindOutputCandidateRelationMasterContainer masterContainer,
            BuOutputCondition buOutputCondition
        )
        {
            BusinessEntityResult<List<BEOutputCandidate>> businessEntityResult = new BusinessEntityResult<List<BEOutputCandidate>>
            {
                Target = new List<BEOutputCandidate>()
            };

            // The request is cloned before adjusting, so clearing the unit list for head-office
            // output never changes the caller's condition.
            BuOutputCondition tmpCondition = AdjustBuOutputCondition(buOutputCondition.Clone());
            foreach (var item in tmpCondition.BuIdList)
            {
                // Checks one unit at a time. The first error stops the loop and discards the
                // candidates already found.
                var requiresOutputsResult = RequiresOutputs(masterContainer, item, buOutputCondition.SelectType);
                if (requiresOutputsResult.Status == BusinessStatus.Error)
                {
                    businessEntityResult.SetErrorInfo(requiresOutputsResult.ErrorCode, requiresOutputsResult.ErrorMessage);
                    return businessEntityResult;
                }

                if (requiresOutputsResult.BusinessValue)
                {
                    businessEntityResult.Target.Add(new BEOutputCandidate { Bu = item });
                }
            }
            return businessEntityResult;
        }

        /// <summary>
        /// Mutates and returns the same instance it receives, which is why the caller passes a
        /// clone.
        /// </summary>
        private BuOutputCondition AdjustBuOutputCondition(BuOutputCondition buOutputCondition)
        {
            // その他部署固定のため、出力指示条件を再設定
            if (buOutputCondition.SelectType == SelectType.HeadOfficeOutput)
            {
                //「データの無いその他部署」に対する策
                buOutputCondition.BuIdList.Clear();
                // For head-office output the list is replaced with a single entry whose BuId is 0.
                // CreateBudgetCondition then drops the unit filter for this select type, so the
                // budget count is not limited to that id.
                buOutputCondition.BuIdList.Add(new BuCondition() { BuId = 0 });
            }
            return buOutputCondition;
        }

        private BusinessBoolResult RequiresOutputs(
            BudgetAnalysisFindOutputCandidateRelationMasterContainer masterContainer,
            BuCondition buCondition,
            SelectType selectType
        )
        {
            // 常に出力する帳票の場合
            if (RequiresAlwaysOutput())
            {
                return new BusinessBoolResult { BusinessValue = true };
            }

            BEAccCondition tmpCondition = CastToAccCondition().Clone();
            // 帳票に対して出力指示する部署
            tmpCondition.BuCondition = buCondition.Clone();

            // 部署IDでなく、部署グループの場合
            if (buCondition.IsGroup)
            {
                tmpCondition.BuCondition.BuGroup = masterContainer.GetBuGroup(buCondition.BuId);
                // A group that expands to no unit ids is not output, and the check for data is
                // skipped.
                if (!CanOutputBuGroup(tmpCondition.BuCondition.BuGroup))
                {
                    return new BusinessBoolResult();
                }
            }

            // Checks run from cheapest to most expensive: budget slips, then prior-year balances,
            // then current balances. The first one that errors or finds data decides the result.
            var existsBudgetResult = ExistsBudget(tmpCondition, selectType);
            if (RequiresStopComfirm(existsBudgetResult))
            {
                return existsBudgetResult;
            }

            var existsPrevZan = ExistsPrevZan(masterContainer, tmpCondition);
            if (RequiresStopComfirm(existsPrevZan))
            {
                return existsPrevZan;
            }

            var existsCurrentZan = ExistsCurrentZan(masterContainer, tmpCondition);
            if (RequiresStopComfirm(existsCurrentZan))
            {
                return existsCurrentZan;
            }

            // Nothing was found, so a fresh result is returned without setting BusinessValue.
            return new BusinessBoolResult();
        }

        private bool CanOutputBuGroup(BEBuGroup buGroup)
        {
            if (buGroup.ExpandIdList.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stops the chain on an error or on a positive answer. A successful false lets the next
        /// check run.
        /// </summary>
        private bool RequiresStopComfirm(BusinessBoolResult result)
        {
            if (result.Status == BusinessStatus.Error)
            {
                return true;
            }
            if (result.BusinessValue)
            {
                return true;
            }
            return false;
        }

        private BusinessBoolResult ExistsBudget(BEAccCondition condition, SelectType selectType)
        {
            BusinessBoolResult businessBoolResult = new BusinessBoolResult();

            // The unit ids are split into chunks and counted chunk by chunk. The loop returns at
            // the first chunk with at least one budget slip, or at the first failed count.
            IEnumerable<IEnumerable<int>> splitedBuIds = DACommonTool.SplitCollection(GetBuIdList(condition.BuCondition));
            foreach (IEnumerable<int> buIds in splitedBuIds)
            {
                #region 予算伝票取得
                BusinessIntResult tmpObject = BCFactory.Instance.CreateBCBudget().GetCount(CreateBudgetCondition(condition, selectType, buIds));
                if (tmpObject.Status == BusinessStatus.Error)
                {
                    businessBoolResult.SetErrorInfo(tmpObject.ErrorCode, tmpObject.ErrorMessage);
                    return businessBoolResult;
                }

                if (tmpObject.BusinessValue > 0)
                {
                    businessBoolResult.BusinessValue = true;
                    return businessBoolResult;
                }
                #endregion
            }
            return businessBoolResult;
        }

        private List<int> GetBuIdList(BuCondition buCondition)
        {
            if (buCondition.IsGroup)
            {
                // Returns the group's own ExpandIdList reference rather than a copy.
                return buCondition.BuGroup.ExpandIdList;
            }
            return new List<int>() { buCondition.BuId };
        }

        private BEBudgetCondition CreateBudgetCondition(BEAccCondition condition, SelectType selectType, IEnumerable<int> buIds)
        {
            BEBudgetCondition budgetCondition = new BEBudgetCondition()
            {
                BudgetType = condition.BudgetType
            };
            // その他部署出力の場合は、対象となる部署は全て存在が確認済みであるため
            if (selectType != SelectType.HeadOfficeOutput)
            {
                budgetCondition.BuIdCollection = buIds.ToList();
                budgetCondition.BuIdOperator = WhereQueryOperator.In;
            }
            return budgetCondition;
        }

        private BusinessBoolResult ExistsPrevZan(BudgetAnalysisFindOutputCandidateRelationMasterContainer masterContainer, BEAccCondition condition)
        {
            // 前年度結果のチェックが不要な場合
            if (!RequiresComfirmPrevZan(masterContainer))
            {
                return new BusinessBoolResult();
            }

            // Uses the term end date, so the prior-year check covers the whole mapped past term.
            // The container's previous past term is used here, not the cache that the report path
            // reads.
            BEAccCondition tmpCondition = GetAjdustedTotalPrevCalcDateCondition(
                                                                                condition,
                                                                                masterContainer.XComp.Comp.EndDate,
                                                                                masterContainer.XComp,
                                                                                masterContainer.PrevPastCompTerm
                                                                                );
            // 日付データが不足しているためチェック不要
            if (tmpCondition.CalcDateFrom == IntDate.Empty || tmpCondition.CalcDateTo == IntDate.Empty)
            {
                return new BusinessBoolResult();
            }

            var zanCalcCondition = CreateBudgetAnalysisFindOutputCandidateZanCalcCondition(tmpCondition, YearBefore.Before1Year);
            return BCFactory.Instance.CreateBCZanCalcInternal().IsExist_Internal(zanCalcCondition, masterContainer.XComp.Comp);
        }

        private bool RequiresComfirmPrevZan(BudgetAnalysisFindOutputCandidateRelationMasterContainer masterContainer)
        {
            // 前年度の結果を含まない場合
            if (!ContainsPrevResult())
            {
                return false;
            }

            // 引数の必要な情報が揃っていない場合
            if (masterContainer.PrevPastCompTerm == null)
            {
                return false;
            }
            return true;
        }

        private BusinessBoolResult ExistsCurrentZan(
            BudgetAnalysisFindOutputCandidateRelationMasterContainer masterContainer,
            BEAccCondition condition
        )
        {
            // Reads the condition's first interval, so the cloned context condition must hold at
            // least one interval for this check.
            BEAccCondition tmpConditon = GetAjdustedTotalCalcDateCondition(condition, masterContainer.XComp);
            var zanCalcCondition = CreateBudgetAnalysisFindOutputCandidateZanCalcCondition(tmpConditon);
            return BCFactory.Instance.CreateBCZanCalcInternal().IsExist_Internal(zanCalcCondition, masterContainer.XComp.Comp);
        }
        #endregion
    }
}
