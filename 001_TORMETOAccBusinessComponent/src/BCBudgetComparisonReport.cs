/*
 * Builds budget-versus-result comparison rows for Kmk and Calc lines and splits them into a PL
 * list and a CR list, in a plain form, a per-Bu form and an analysis form; it also finds which Bu
 * conditions have data to print. The plain and Bu paths run in one order: sync local master
 * caches, fill a BCBudgetComparisonReportMethodContext and run its constraints, fetch raw
 * BEBudgetReport rows through GetBudgetList_Internal, prune zero-money Kmk rows, flag childless
 * Calc rows for TrialBalanceTool.RemoveAxis, then convert rows, add totals and compute
 * differences. Errors reported by these steps end in an early return of the result with its error
 * set, while an unsupported sheet flag throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.DataAccess;
using TORMETO.BusinessEntity;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.DataAccess.Master;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 予算実績比較表業務コンポーネントクラスです。
    /// </summary>
    [LoggingContext]
    [ExceptionContext("予算実績比較表", "BCBCR", ServerLayerType.BusinessComponent)]
    [SessionContext(SessionMode.None)]
    public class BCBudgetComparisonReport : ContextBoundObject, IBCBudgetComparisonReportInternal, IBCBudgetComparisonReport
    {
        /// <summary>
        /// Name and Code repeat the values given to the ExceptionContext attribute on the class, so
        /// other types in the assembly can use the same text and code.
        /// </summary>
        internal const String Name = "予算実績比較表";
        internal const String Code = "BCBCR";
        /// <summary>
        /// Each MethodExceptionAttribute below joins a method code with this suffix, so
        /// CalculateOutput reports ErrCode "BCBCR080" + "900" = "BCBCR080900".
        /// </summary>
        internal const String ExpErrCode = "900";
        /// <summary>
        /// Three method codes serve five public entry points: both CalculateOutput variants and
        /// CalculateOutput_Analysis share BCBCR080, and both FindOutputCandidate variants share
        /// BCBCR450.
        /// </summary>
        private const String MethodCode_CalculateOutput = "BCBCR080";
        private const String MethodCode_FindOutputCandidate = "BCBCR450";
        private const String MethodCode_GetBudgetList = "BCBCR307";

        /// <summary>
        /// 予算実績比較表を計算し結果を出力する。
        /// </summary>
        /// <param name="beCondition">検索条件指示を表すEntity</param>
        /// <param name="sheetTypeFlags">対象帳票</param>
        /// <param name="isPastZan">前年残の有無</param>
        /// <param name="isOmit">省略の有無</param>
        /// <returns>予算実績比較表計算処理の結果Entity</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Calculate, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BIBudgetComparisonReportResult CalculateOutput(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags, Boolean isPastZan, Boolean isOmit)
        {
            // The public entry point adds nothing of its own. It calls the internal interface
            // method through the factory and passes false for calculatesLockedMoney, so rows whose
            // Bu or Kmk is locked by a local master get their money zeroed and lose their Rem and
            // Hojo detail.
            return BCFactory.Instance.CreateBCBudgetComparisonReportInternal().CalculateOutput_Internal(beCondition, sheetTypeFlags, isPastZan, isOmit, false);
        }

        #region IBCBudgetComparisonReportInternal メンバ

        /// <summary>
        /// 予算実績比較表を計算し結果を出力する。
        /// </summary>
        /// <param name="beCondition">検索条件指示を表すEntity</param>
        /// <param name="sheetTypeFlags">対象帳票</param>
        /// <param name="isPastZan">前年残の有無</param>
        /// <param name="isOmit">省略の有無</param>
        /// <param name="calculatesLockedMoney">ロックされた金額を計算するかどうか</param>
        /// <returns>予算実績比較表計算処理の結果Entity</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Calculate, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        BIBudgetComparisonReportResult IBCBudgetComparisonReportInternal.CalculateOutput_Internal(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags, Boolean isPastZan, Boolean isOmit, Boolean calculatesLockedMoney)
        {
            // Only these three exact flag values are accepted. Any other value throws before
            // caches, constraints or data access are touched.
            if (sheetTypeFlags != OutputSheetTypeFlags.SOKUHO_AND_KANI
                && sheetTypeFlags != OutputSheetTypeFlags.KANI_PRINT
                && sheetTypeFlags != OutputSheetTypeFlags.SOKUHO_PRINT)
            {
                throw new TormetoArgumentException();
            }

            // This first result object only carries sync or XComp failures. After CheckConstraints
            // it is replaced by the object the constraint check returns.
            BIBudgetComparisonReportResult result = new BIBudgetComparisonReportResult();
            // Bu and BuGroup local masters are synced before anything reads them. The constraints
            // below check both master kinds.
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (syncCacher.SyncCacheLocalMasters() == false)
            {//ローカルマスタ同期キャッシュに失敗した場合
                // The sync result's error code is copied from index 8 onward, together with its
                // message, and the whole sync result is kept as InnerResult. The same copy pattern
                // repeats for every nested failure further down.
                result.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                result.InnerResult = syncCacher.Result;
                return result;
            }

            // The method context receives the result object and shares it across its steps.
            // RetrieveXComp, the constraint check and SetConstraintError all report through this
            // context.
            BCBudgetComparisonReportMethodContext methodContext = new BCBudgetComparisonReportMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_CalculateOutput;

            // XComp supplies MonthRanges for the previous-year interval mapping below, so nothing
            // after this point can run without it.
            if (methodContext.RetrieveXComp() == false)
            {//自社情報Entityの取得ができなかった場合
                return result;
            }

            #region データ整合性チェック

            //入力エンティティのnullチェック
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            //入力エンティティチェック
            methodContext.Constraints.Add(new ExceptionConstraintCondition(delegate
            {
                // Validation runs lazily inside the constraint. It sits after the not-null
                // constraint because the delegate dereferences beCondition.
                return beCondition.Validate_BudgetComparisonReport(false);
            }));
            //マスタ存在チェック
            methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(
                ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup,
                ConstraintExsistRefMasterCondition.ConditionType.Condition));
            //集計単位参照マスタロックチェック
            methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(
                ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup,
                ConstraintRefMasterLockRefMaster.EntityType.Condition));
            //部門管理の集約単位による事前チェック
            methodContext.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.ALLorPL));
            //部門作成状態整合性チェック
            methodContext.Constraints.Add(new ConstraintBuConsistency(
                ConstraintBuConsistency.CheckBuManageType.None,
                ConstraintBuConsistency.EntityType.Condition));
            //指定した集計単位グループ中に未使用(同一期間内)の集計単位があるかチェック
            methodContext.Constraints.Add(new ConstraintBuGroupEntryNotExists());
            //計算書パターン存在チェック（残高試算表のみ）
            methodContext.Constraints.Add(new ConstraintCalcPatternExist(ConstraintCalcPatternExist.CheckType.TrialBalance));

            #endregion

            // All queued constraints are evaluated here. The returned object becomes the result
            // for the rest of the method, and an Error status stops processing before any data is
            // read.
            result = (BIBudgetComparisonReportResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // The BP context is the scope for all cache writes below: BuGroup, PastCompTerm and
            // the budget report list.
            BPContext bpContext = CallContextAccessor.GetBPContext();

            if (beCondition.BuCondition.IsGroup)
            {
                // For a group condition, the BuGroup resolved by the method context during the
                // constraint stage is placed in the shared cache for later steps.
                CacheToolFactory.CreateBuGroupCacheTool().Set(methodContext.BuGroup, bpContext, true);
            }

            // bePastCompTerm stays null unless isPastZan is true and a valid term is found. Later
            // code treats null as "no previous-year columns".
            BEPastCompTerm bePastCompTerm = null;
            if (isPastZan)
            {
                //前年期間Entityを取得する
                var pastCompTermResult = BCFactory.Instance.CreateBCPastCompTerm().Find(new BEPastCompTermCondition()
                {
                    YearBefore = YearBefore.Before1Year, //前年
                    ValidTermOnly = true // 有効期間情報のみ取得する
                });
                //前年期間Entityの取得ができなかった場合
                if (pastCompTermResult.Status == BusinessStatus.Error)
                {
                    // A failed previous-term lookup is reported through the method context rather
                    // than by throwing, and the lookup result is kept as InnerResult.
                    methodContext.SetConstraintError(
                        pastCompTermResult.ErrorCode.Substring(8), pastCompTermResult.ErrorMessage);
                    result.InnerResult = pastCompTermResult;
                    return result;
                }
                // Only the first returned term is used and cached. An empty list is not an error;
                // it just leaves bePastCompTerm null.
                if (pastCompTermResult.Target.Count > 0)
                {
                    bePastCompTerm = pastCompTermResult.Target[0];
                    //前年期間を外部スコープに保持しておく
                    CacheToolFactory.CreatePastCompTermTool().Set(pastCompTermResult.Target[0], bpContext, true);
                }
            }

            // The raw data request is assembled from the caller's condition. The sheet flags, date
            // balance, addition and past balance settings are fixed here rather than taken from
            // the caller.
            BEBudgetReportCondition reportCondition = new BEBudgetReportCondition();
            // Both sheets are always requested from the data layer, whatever sheetTypeFlags says.
            // The PL/CR split happens later when rows are routed.
            reportCondition.SheetTypeFlags = OutputSheetTypeFlags.SOKUHO_AND_KANI;
            reportCondition.BuCondition = beCondition.BuCondition;
            reportCondition.BudgetType = beCondition.BudgetType;
            reportCondition.IntervalList = beCondition.IntervalList;
            reportCondition.IsDateZan = true;
            reportCondition.IsInTax = beCondition.OtherCondition.IsInTax;
            reportCondition.JournalClassFrom = beCondition.JournalClassFrom;
            reportCondition.JournalClassTo = beCondition.JournalClassTo;
            reportCondition.ManageClassType = beCondition.ManageClassType;
            reportCondition.TrialBalanceHeaderId = beCondition.TrialBalanceHeaderId;
            // IsPastZan follows whether a term was actually found, while IsOnlyKmkPastZan keeps
            // the caller's raw flag. With isPastZan true but no term, no previous intervals are
            // built.
            reportCondition.IsPastZan = (bePastCompTerm != null);
            reportCondition.IsAddition = true;
            //前年残有無フラグ
            reportCondition.IsOnlyKmkPastZan = isPastZan;
            // Maps the first current-year month of each interval to the first matching
            // previous-year month. Row building uses it to pick PreviousYearResult entries.
            Dictionary<Int32, Int32> pastIntervalDic = new Dictionary<Int32, Int32>();
            if (reportCondition.IsPastZan)
            {
                // IntervalList is the caller's list object, assigned above. Each interval may add
                // one entry to PreviousIntervalList and to pastIntervalDic.
                reportCondition.IntervalList.ForEach(delegate(PeriodDate periodDate)
                {
                    //対象期間の月情報
                    List<BEMonthRange> monthRangeList =
                        methodContext.XComp.MonthRanges.FindAll(delegate(BEMonthRange target)
                        {
                            // A month range matches when it is active and either its FromDate or
                            // its ToDate lies inside the interval. A range that spans the whole
                            // interval with both ends outside does not match.
                            return target.State && ((periodDate.DateFrom <= target.FromDate && target.FromDate <= periodDate.DateTo)
                                || (periodDate.DateFrom <= target.ToDate && target.ToDate <= periodDate.DateTo));
                        });
                    // Previous-year months are kept when active and when their Month appears among
                    // the matched current months. A non-empty result therefore implies
                    // monthRangeList is non-empty, so the [0] index at the dictionary add is
                    // reached only with at least one element.
                    List<BEPastMonthRange> pastMonthRangeList = bePastCompTerm.PastMonthRangeList.FindAll(delegate(BEPastMonthRange target)
                    {
                        return target.State && monthRangeList.Exists(delegate(BEMonthRange targetMonthRange)
                        {
                            return targetMonthRange.Month == target.Month;
                        });
                    });

                    if (pastMonthRangeList.Count > 0)
                    {//対象期間と重複する月の前年対象期間がある場合
                        PeriodDate desPeriodDate = new PeriodDate();
                        // Year and month are packed as Year*10000 + Month*100 with a zero lowest
                        // field, e.g. Year 12 and Month 3 give 120300. DateFrom comes from the
                        // first matching past month and DateTo from the last.
                        desPeriodDate.DateFrom = (pastMonthRangeList[0].Year * 10000) + (pastMonthRangeList[0].Month * 100);
                        desPeriodDate.DateTo = (pastMonthRangeList[pastMonthRangeList.Count - 1].Year * 10000) + (pastMonthRangeList[pastMonthRangeList.Count - 1].Month * 100);
                        reportCondition.PreviousIntervalList.Add(desPeriodDate);

                        // Dictionary.Add throws on a repeated key, so two intervals must not start
                        // their matched month lists with the same Month.
                        pastIntervalDic.Add(monthRangeList[0].Month, pastMonthRangeList[0].Month);
                    }
                });
            }

            // The last argument is true, so zero-money Bu lines are requested. Zero-money pruning
            // for this path happens afterwards in RemoveAll rather than in the data layer.
            BusinessEntityResult<List<BEBudgetReport>> getResult = BCFactory.Instance.CreateBCBudgetComparisonReportInternal().GetBudgetList_Internal
                (reportCondition, methodContext.XComp, bePastCompTerm, methodContext.TrialBalanceHeader, true);

            if (getResult.Status == BusinessStatus.Error)
            {//エラー時
                methodContext.SetConstraintError(
                    getResult.ErrorCode.Substring(8), getResult.ErrorMessage);
                result.InnerResult = getResult;
                return result;
            }

            // A null Target is treated as no rows, so the pruning and conversion below always work
            // on a list.
            List<BEBudgetReport> budgetList = (getResult.Target == null) ? new List<BEBudgetReport>() : getResult.Target;

            // The unpruned list is cached before RemoveAll and RemoveAxis change it in place.
            CacheToolFactory.CreateBudgetReportCacheTool().Set(budgetList, bpContext, true);

            BudgetReportTotalResultMoneyCalculator totalResultMoneyCalculator = null;
            if (beCondition.OtherCondition.IncludesJournalClassFromBegin)
            {
                // The calculator exists only when IncludesJournalClassFromBegin is set. Every
                // later use checks it for null: the money checks, StoreBudgetReport and
                // SetTotalReportItems.
                totalResultMoneyCalculator = methodContext.CreateTotalResultMoneyCalculator(budgetList, reportCondition);
                if (totalResultMoneyCalculator.BusinessResult.Status == BusinessStatus.Error)
                {
                    // Error text comes from the calculator's BusinessResult, while InnerResult is
                    // set to the fetch result getResult.
                    result.SetErrorInfo(totalResultMoneyCalculator.BusinessResult.ErrorCode.Substring(8), totalResultMoneyCalculator.BusinessResult.ErrorMessage);
                    result.InnerResult = getResult;
                    return result;
                }
            }

            //（いわゆるデータ削除作業）
            budgetList.RemoveAll(delegate(BEBudgetReport report)
            {
                // Only account rows (Kmk) are pruned or removed. Headings and axis rows are
                // handled by RemoveAxis afterwards, and they need the surviving Kmk rows to be
                // final.
                if (report.DisplayItemType != DisplayItemType.Kmk)
                {
                    return false;
                }
                // Budget_HorizontalBar entries are stripped from Rem and Hojo before the money
                // check. They are stripped even when Is0Yen keeps the row, so they never reach the
                // output.
                report.Rem.RemoveAll(delegate(BEBudgetRemMonthlyItem target)
                {
                    return target.Type == DataType.Budget_HorizontalBar;
                });
                report.Hojo.RemoveAll(delegate(BEBudgetHojoMonthlyItem target)
                {
                    return target.Type == DataType.Budget_HorizontalBar;
                });
                if (beCondition.OtherCondition.Is0Yen)
                {//金額が0円科目を含める場合
                    return false;
                }
                // Without Is0Yen, a Kmk row survives only if IsExistMoney finds non-zero money in
                // the row itself or, when not isPastZan, in one of its Rem or Hojo entries.
                return !IsExistMoney(report, totalResultMoneyCalculator, isPastZan);
            });

            //軸削除
            TrialBalanceTool.RemoveAxis(budgetList, delegate(BEBudgetReport report)
            {
                // The predicate returns true for Calc rows whose children were all pruned. Any
                // other DisplayItemType is never flagged.
                if (report.DisplayItemType != DisplayItemType.Calc)
                {
                    return false;
                }

                bool isExist = false;
                // For GroupTypeSum, a Calc row is kept when at least one surviving Kmk row belongs
                // to any of its group types. For KmkIdSum it must list the KmkId of a surviving
                // Kmk row, and any other CalcWay leaves isExist false, so the row is flagged.
                if (report.CalcWay == CalcWay.GroupTypeSum)
                {//グループ集計の場合
                    isExist = report.GroupTypeList.Exists(delegate(long groupType)
                    {
                        return (budgetList.Exists(delegate(BEBudgetReport targetReport)
                        {
                            return (targetReport.DisplayItemType == DisplayItemType.Kmk) ?
                                targetReport.Kmk.IsGroupType(groupType) : false;
                        }));
                    });
                }
                else if (report.CalcWay == CalcWay.KmkIdSum)
                {//科目集計の場合
                    isExist = report.ChildKmkIdList.Exists(delegate(Int32 kmkId)
                    {
                        return budgetList.Exists(delegate(BEBudgetReport targetReport)
                        {
                            return (targetReport.DisplayItemType == DisplayItemType.Kmk) ?
                                targetReport.KmkId == kmkId : false;
                        });
                    });
                }
                return !isExist;
            });

            List<BEBudgetComparisonReport> plList = new List<BEBudgetComparisonReport>();
            List<BEBudgetComparisonReport> crList = new List<BEBudgetComparisonReport>();
            // Each output list is filled only when its flag bit is present: SOKUHO_PRINT feeds
            // plList and KANI_PRINT feeds crList.
            Boolean outputPL = ((sheetTypeFlags & OutputSheetTypeFlags.SOKUHO_PRINT) != 0);
            Boolean outputCR = ((sheetTypeFlags & OutputSheetTypeFlags.KANI_PRINT) != 0);
            // For locked rows with calculatesLockedMoney false, money is zeroed only after
            // pruning. A locked row that had money therefore survives the prune and is printed
            // with zeros.
            budgetList.ForEach(delegate(BEBudgetReport report)
            {
                // ロックの場合には金額の計算を行わない
                if (!calculatesLockedMoney && (
                    report.BuLockType == MasterLockType.LocalMaster ||
                    report.KmkLockType == MasterLockType.LocalMaster))
                {
                    // 金額をリセットしておく。
                    report.MonthlyItem.ForEach(delegate(BEBudgetMonthlyItem target)
                    {
                        target.Money = target.Ratio = decimal.Zero;
                    });
                    report.ThisYearResult.ForEach(delegate(BEBudgetMonthlyItem target)
                    {
                        target.Money = target.Ratio = decimal.Zero;
                    });
                    report.PreviousYearResult.ForEach(delegate(BEBudgetMonthlyItem target)
                    {
                        target.Money = target.Ratio = decimal.Zero;
                    });
                    // FirstHalf, SecondHalf and Total are single items, so they are reset field by
                    // field. The three monthly lists are reset entry by entry.
                    report.FirstHalf.Money = decimal.Zero;
                    report.FirstHalf.Ratio = decimal.Zero;
                    report.SecondHalf.Money = decimal.Zero;
                    report.SecondHalf.Ratio = decimal.Zero;
                    report.Total.Money = decimal.Zero;
                    report.Total.Ratio = decimal.Zero;
                }
                // Header and other non-amount rows are converted as well. They keep name, order
                // and layout data but get no ItemList.
                BEBudgetComparisonReport comparisonReport = new BEBudgetComparisonReport();
                comparisonReport.Type = report.DisplayItemType;
                comparisonReport.PaperType = report.PaperType;
                comparisonReport.ItemName = report.ItemName;
                comparisonReport.OrderNumber = report.OrderNumber;
                comparisonReport.LayoutId = report.LayoutId;
                comparisonReport.Kmk = report.Kmk;
                comparisonReport.KmkId = report.KmkId;
                // Lock is computed from the same two lock types as the zeroing test. It is
                // independent of calculatesLockedMoney and also feeds OutputsSummalyOrHojo.
                comparisonReport.Lock = (report.KmkLockType == MasterLockType.LocalMaster || report.BuLockType == MasterLockType.LocalMaster);
                comparisonReport.Deletable = report.Deletable;

                if (report.DisplayItemType == DisplayItemType.Kmk 
                    || report.DisplayItemType == DisplayItemType.Calc)
                {//集計科目もしくは科目の場合
                    //列項目情報設定
                    comparisonReport.ItemList = new List<BEBudgetReportItem>();
                    // Columns are numbered from 1 in MonthlyItem order; three monthly items give
                    // columns 1, 2 and 3. The column number does not depend on the Month value.
                    Int32 columnNumber = 0;
                    report.MonthlyItem.ForEach(delegate(BEBudgetMonthlyItem monthlyItem)
                    {
                        BEBudgetReportItem reportItem = new BEBudgetReportItem();
                        reportItem.ColumnNumber = ++columnNumber;
                        reportItem.BudgetMoney = monthlyItem.Money;
                        // Result money is matched by Month, not by position. If no ThisYearResult
                        // entry has that Month, ResultsMoney is left unassigned.
                        BEBudgetMonthlyItem targetThisYearMonthlyItem = report.ThisYearResult.Find(delegate(
                                            BEBudgetMonthlyItem target)
                                        {
                                            return target.Month == monthlyItem.Month;
                                        });
                        if (targetThisYearMonthlyItem != null)
                        {
                            reportItem.ResultsMoney = targetThisYearMonthlyItem.Money;
                        }
                        Int32 pastMonth;
                        // Previous-year money is filled only for monthly items whose Month is a
                        // key in pastIntervalDic, i.e. the first matched month of some interval.
                        // The dictionary value gives the previous-year Month to look up.
                        if (pastIntervalDic.TryGetValue(monthlyItem.Month, out pastMonth))
                        {
                            BEBudgetMonthlyItem targetPastYearMonthlyItem = report.PreviousYearResult.Find(delegate(
                                                BEBudgetMonthlyItem target)
                                            {
                                                return target.Month == pastMonth;
                                            });
                            if (targetPastYearMonthlyItem != null)
                            {
                                reportItem.PreviousResultsMoney = targetPastYearMonthlyItem.Money;
                            }
                        }
                        comparisonReport.ItemList.Add(reportItem);
                    });

                    //さらに行項目を出力することがあり得る場合にはその情報を格納しておく
                    if (OutputsSummalyOrHojo(isPastZan, isOmit, calculatesLockedMoney, comparisonReport.Lock))
                    {
                        //摘要情報設定
                        comparisonReport.SummaryList = new List<BEBudgetComparisonReportSummary>();
                        // Rem and Hojo lists are assigned only when OutputsSummalyOrHojo allows
                        // it; otherwise these properties are not set. Rem entries carry budget and
                        // this-year money only, with no previous-year column.
                        report.Rem.ForEach(delegate(BEBudgetRemMonthlyItem remMonthlyItem)
                        {
                            BEBudgetComparisonReportSummary reportSummary = new BEBudgetComparisonReportSummary();
                            reportSummary.Summary = remMonthlyItem.Summary;
                            // columnNumber is the variable captured from the Kmk loop. It is reset
                            // to 0 for each Rem entry so every Rem line also starts at column 1.
                            columnNumber = 0;
                            remMonthlyItem.MonthlyItem.ForEach(delegate(BEBudgetMonthlyItem monthlyItem)
                            {
                                BEBudgetReportItem reportItem = new BEBudgetReportItem();
                                reportItem.ColumnNumber = ++columnNumber;
                                reportItem.BudgetMoney = monthlyItem.Money;
                                BEBudgetMonthlyItem targetThisYearMonthlyItem = remMonthlyItem.ThisYearResult.Find(delegate(
                                                    BEBudgetMonthlyItem target)
                                                {
                                                    return target.Month == monthlyItem.Month;
                                                });
                                if (targetThisYearMonthlyItem != null)
                                {
                                    reportItem.ResultsMoney = targetThisYearMonthlyItem.Money;
                                }
                                reportSummary.ItemList.Add(reportItem);
                            });
                            comparisonReport.SummaryList.Add(reportSummary);
                        });
                        //補助情報設定
                        comparisonReport.HojoList = new List<BEBudgetComparisonReportHojo>();
                        // Hojo lines follow the same numbering reset and Month matching as Rem
                        // lines, keyed by HojoId instead of Summary.
                        report.Hojo.ForEach(delegate(BEBudgetHojoMonthlyItem hojoMonthlyItem)
                        {
                            BEBudgetComparisonReportHojo reportHojo = new BEBudgetComparisonReportHojo();
                            reportHojo.HojoId = hojoMonthlyItem.HojoId;
                            columnNumber = 0;
                            hojoMonthlyItem.MonthlyItem.ForEach(delegate(BEBudgetMonthlyItem monthlyItem)
                            {
                                BEBudgetReportItem reportItem = new BEBudgetReportItem();
                                reportItem.ColumnNumber = ++columnNumber;
                                reportItem.BudgetMoney = monthlyItem.Money;
                                BEBudgetMonthlyItem targetThisYearMonthlyItem = hojoMonthlyItem.ThisYearResult.Find(delegate(
                                                    BEBudgetMonthlyItem target)
                                                {
                                                    return target.Month == monthlyItem.Month;
                                                });
                                if (targetThisYearMonthlyItem != null)
                                {
                                    reportItem.ResultsMoney = targetThisYearMonthlyItem.Money;
                                }
                                reportHojo.ItemList.Add(reportItem);
                            });
                            comparisonReport.HojoList.Add(reportHojo);
                        });
                    }
                }
                // A row lands in at most one list: PLType01 rows go to plList and CRType01 rows to
                // crList, each only when its flag is set. Rows of any other PaperType are built
                // and then discarded.
                if (outputPL && report.PaperType == PaperType.PLType01)
                {//損益計算書の場合
                    plList.Add(comparisonReport);
                }
                else if (outputCR && report.PaperType == PaperType.CRType01)
                {//貸借対照表の場合
                    crList.Add(comparisonReport);
                }
            });

            if (totalResultMoneyCalculator != null)
            {
                // The calculator is fed the pruned, axis-trimmed and possibly zeroed list, after
                // conversion and before the totals that take it as an argument.
                totalResultMoneyCalculator.StoreBudgetReport(budgetList);
            }

            // Totals are added before CalcDiffAndRatio runs on each list. Both calls receive the
            // calculator, which may be null.
            plList = methodContext.SetTotalReportItems(plList, totalResultMoneyCalculator);
            crList = methodContext.SetTotalReportItems(crList, totalResultMoneyCalculator);

            //差異計算
            BEBudgetComparisonReport.CalcDiffAndRatio(plList);
            BEBudgetComparisonReport.CalcDiffAndRatio(crList);

            // Kmk is copied onto each row at conversion and cleared here, after totals and
            // differences, so anything that needs it must run before these loops.
            plList.ForEach(delegate(BEBudgetComparisonReport target)
            {
                target.Kmk = null;
            });
            crList.ForEach(delegate(BEBudgetComparisonReport target)
            {
                target.Kmk = null;
            });

            // Each list may be empty when its flag is off or no row of that PaperType survived.
            result.PLList = plList;
            result.CRList = crList;

            return result;
        }

        #endregion

        /// <summary>
        /// Rem and Hojo detail is produced only when none of the three guards applies. With
        /// calculatesMoneyRegardlessOfLock true, hasLock no longer matters.
        /// </summary>
        private bool OutputsSummalyOrHojo(
            bool isPastZan, bool isOmit, 
            bool calculatesMoneyRegardlessOfLock, bool hasLock)
        {
            // 前年残の場合には当月以外を出力しないので、摘要や補助を出力しない。
            if (isPastZan)
            {
                return false;
            }
            // 省略の場合には摘要と補助を不要とみなす。
            if (isOmit)
            {
                return false;
            }
            // ロックされた金額を計算しない明細作成処理においてロックされたマスタの場合には
            // 摘要補助を不要とみなす。
            if (!calculatesMoneyRegardlessOfLock && hasLock)
            {
                return false;
            }
            // The result is true only for a call with isPastZan and isOmit false and either lock
            // money calculation on or an unlocked row.
            return true;
        }
        #region CalculateOutput_Bu()(部門を出力する場合)

        /// <summary>
        /// 予算実績比較表(部門)を計算し結果を出力する。
        /// </summary>
        /// <param name="beCondition">検索条件指示を表すEntity</param>
        /// <param name="sheetTypeFlags">対象帳票</param>
        /// <returns>予算実績比較表計算処理の結果Entity</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Calculate, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BIBudgetComparisonReportResult CalculateOutput_Bu(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags)
        {
            // The Bu variant accepts the same three exact flag values and throws for any other
            // before any work is done.
            if (sheetTypeFlags != OutputSheetTypeFlags.SOKUHO_AND_KANI
                && sheetTypeFlags != OutputSheetTypeFlags.KANI_PRINT
                && sheetTypeFlags != OutputSheetTypeFlags.SOKUHO_PRINT)
            {
                throw new TormetoArgumentException();
            }

            BIBudgetComparisonReportResult result = new BIBudgetComparisonReportResult();
            // Here the method context shares this first result object. ValidateConstraints_Bu then
            // returns the object produced by its last check step.
            BCBudgetComparisonReportMethodContext methodContext = new BCBudgetComparisonReportMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_CalculateOutput;

            // ValidateConstraints_Bu runs the sync, XComp retrieval and two constraint rounds. An
            // Error status ends the call before any data is fetched.
            result = ValidateConstraints_Bu(methodContext, beCondition);
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            if (beCondition.BuCalcType == BuCalcType.BuGroup)
            {//部門グループ計算の場合
                // The BuGroup list is cached only for group calculation, matching IsCalcBuGroup
                // set below.
                methodContext.CacheBuGroupList();
            }

            BEBudgetReportCondition reportCondition = new BEBudgetReportCondition();
            reportCondition.SheetTypeFlags = OutputSheetTypeFlags.SOKUHO_AND_KANI;
            reportCondition.BudgetType = beCondition.BudgetType;
            reportCondition.IntervalList = beCondition.IntervalList;
            reportCondition.IsDateZan = true;
            reportCondition.IsBu = true;
            reportCondition.IsInTax = beCondition.OtherCondition.IsInTax;

            reportCondition.JournalClassFrom = beCondition.JournalClassFrom;
            reportCondition.JournalClassTo = beCondition.JournalClassTo;
            reportCondition.ManageClassType = beCondition.ManageClassType;
            reportCondition.TrialBalanceHeaderId = beCondition.TrialBalanceHeaderId;
            // There are no previous-term lookup and no previous interval list in this variant. The
            // data request sets IsPastZan false and passes null as the previous term.
            reportCondition.IsPastZan = false;//部門比較の時には前年残はしない
            reportCondition.IsAddition = true;
            reportCondition.IsCalcBuGroup = (beCondition.BuCalcType == BuCalcType.BuGroup);//部門グループを集計する場合はtrue，それ以外の場合はfalse

            // Is0Yen is passed as is0YenBu, so zero-money Bu lines come from the data layer only
            // when zero amounts are to be shown.
            BusinessEntityResult<List<BEBudgetReport>> getResult = BCFactory.Instance.CreateBCBudgetComparisonReportInternal().GetBudgetList_Internal
                (reportCondition, methodContext.XComp, null, methodContext.TrialBalanceHeader, beCondition.OtherCondition.Is0Yen);

            if (getResult.Status == BusinessStatus.Error)
            {//エラー時
                methodContext.SetConstraintError(
                    getResult.ErrorCode.Substring(8), getResult.ErrorMessage);
                result.InnerResult = getResult;
                return result;
            }

            // A null Target is treated as an empty list, as in the plain variant.
            List<BEBudgetReport> budgetList = (getResult.Target == null) ? new List<BEBudgetReport>() : getResult.Target;

            // Pruning runs only with Is0Yen off. With Is0Yen on, every fetched row goes on to
            // RemoveAxis.
            if (beCondition.OtherCondition.Is0Yen == false)
            {//「金額0円科目を含める」OFFの場合
                //(いわゆるデータ削除作業)
                budgetList.RemoveAll(delegate(BEBudgetReport report)
                {
                    if (report.DisplayItemType != DisplayItemType.Kmk)
                    {
                        return false;
                    }
                    // A Bu line is dropped when every MonthlyItem and every ThisYearResult entry
                    // is zero; PreviousYearResult is not checked. This is the same test as
                    // ExistsBuMoney, inverted.
                    report.Bu.RemoveAll(delegate(BEBudgetBuMonthlyItem buMonthlyItem)
                    {
                        if (buMonthlyItem.MonthlyItem.Exists(delegate(BEBudgetMonthlyItem target) { return target.Money != decimal.Zero; }))
                        {
                            return false;
                        }
                        return !buMonthlyItem.ThisYearResult.Exists(delegate(BEBudgetMonthlyItem target) { return target.Money != decimal.Zero; });
                    });
                    // Because zero-money Bu lines were just removed, IsExistMoney_Bu keeps the Kmk
                    // row when any Bu line is left or the row itself has money.
                    return !IsExistMoney_Bu(report);
                });
            }

            //軸削除
            TrialBalanceTool.RemoveAxis(budgetList, delegate(BEBudgetReport report)
            {
                // Only Calc rows can be flagged. Unlike the plain variant, the Is0Yen-off branches
                // also trim the Calc row's own Bu lines.
                if (report.DisplayItemType != DisplayItemType.Calc)
                {
                    return false;
                }

                Boolean isExist = false;
                if (report.CalcWay == CalcWay.GroupTypeSum)
                {//グループ集計の場合
                    if (beCondition.OtherCondition.Is0Yen)
                    {//「金額0円科目を含める」Onの場合
                        isExist = report.GroupTypeList.Exists(delegate(long groupType)
                        {
                            return (budgetList.Exists(delegate(BEBudgetReport targetReport)
                            {
                                return (targetReport.DisplayItemType == DisplayItemType.Kmk) ?
                                    targetReport.Kmk.IsGroupType(groupType) : false;
                            }));
                        });
                    }
                    else
                    {//「金額0円科目を含める」OFFの場合
                        // childList is a deferred LINQ sequence, so isExist is set only as a side
                        // effect while it is enumerated. That happens inside the RemoveAll
                        // predicate below, once per Bu line; if report.Bu is empty the sequence is
                        // never enumerated and isExist stays false.
                        IEnumerable<BEBudgetReport> childList = budgetList.Where(targetReport =>
                        {
                            if (targetReport.DisplayItemType != DisplayItemType.Kmk)
                            {
                                return false;
                            }
                            // A child qualifies when its Kmk belongs to any group type listed on
                            // the Calc row. The first qualifying child enumerated sets isExist.
                            Boolean groupExist = report.GroupTypeList.Exists(group => targetReport.Kmk.IsGroupType(group));
                            if (groupExist)
                            {
                                isExist = true;
                            }
                            return groupExist;
                        });
                        // Each Calc Bu line survives only if some qualifying child still has a Bu
                        // line with the same BuId. The sequence is re-enumerated for every Bu line
                        // checked.
                        report.Bu.RemoveAll(buItem => !childList.Any(targetReport => targetReport.Bu.Exists(targetBu => targetBu.BuId == buItem.BuId)));
                    }
                }
                else if (report.CalcWay == CalcWay.KmkIdSum)
                {//科目集計の場合
                    // With Is0Yen on there is no Bu trimming, and the check matches the plain
                    // variant using KmkId.
                    if (beCondition.OtherCondition.Is0Yen)
                    {//「金額0円科目を含める」Onの場合
                        isExist = report.ChildKmkIdList.Exists(delegate(Int32 kmkId)
                        {
                            return (budgetList.Exists(delegate(BEBudgetReport targetReport)
                            {
                                return (targetReport.DisplayItemType == DisplayItemType.Kmk) ? (targetReport.KmkId == kmkId) : false;
                            }));
                        });
                    }
                    else
                    {//「金額0円科目を含める」OFFの場合
                        // Children are matched by Kmk.Id against ChildKmkIdList, with the same
                        // deferred-evaluation side effect on isExist as the group branch.
                        IEnumerable<BEBudgetReport> childList = budgetList.Where(targetReport =>
                        {
                            if (targetReport.DisplayItemType != DisplayItemType.Kmk)
                            {
                                return false;
                            }
                            Boolean kmkExist = report.ChildKmkIdList.Exists(kmkId => targetReport.Kmk.Id == kmkId);
                            if (kmkExist)
                            {
                                isExist = true;
                            }
                            return kmkExist;
                        });
                        // Calc Bu lines with no same-BuId line among the matched children are
                        // removed.
                        report.Bu.RemoveAll(buItem => !childList.Any(targetReport => targetReport.Bu.Exists(targetBu => targetBu.BuId == buItem.BuId)));
                    }
                }
                // A Calc row is flagged unless a qualifying child was seen during enumeration.
                return !isExist;
            });

            List<BEBudgetComparisonReport> plList = new List<BEBudgetComparisonReport>();
            List<BEBudgetComparisonReport> crList = new List<BEBudgetComparisonReport>();
            // The flag bits decide PL and CR output here just as in the plain variant.
            Boolean outputPL = ((sheetTypeFlags & OutputSheetTypeFlags.SOKUHO_PRINT) != 0);
            Boolean outputCR = ((sheetTypeFlags & OutputSheetTypeFlags.KANI_PRINT) != 0);
            budgetList.ForEach(delegate(BEBudgetReport report)
            {
                // Only type, name, Kmk, KmkId and Lock are copied onto the output row. Locked rows
                // keep their money in this variant.
                BEBudgetComparisonReport comparisonReport = new BEBudgetComparisonReport();
                comparisonReport.Type = report.DisplayItemType;
                comparisonReport.ItemName = report.ItemName;
                comparisonReport.Kmk = report.Kmk;
                comparisonReport.KmkId = report.KmkId;
                comparisonReport.Lock = (report.KmkLockType == MasterLockType.LocalMaster || report.BuLockType == MasterLockType.LocalMaster);

                if (report.DisplayItemType == DisplayItemType.Kmk
                    || report.DisplayItemType == DisplayItemType.Calc)
                {//集計科目もしくは科目の場合
                    //列項目情報設定
                    comparisonReport.ItemList = new List<BEBudgetReportItem>();
                    Int32 columnNumber = 0;
                    report.MonthlyItem.ForEach(delegate(BEBudgetMonthlyItem monthlyItem)
                    {
                        BEBudgetReportItem reportItem = new BEBudgetReportItem();
                        reportItem.ColumnNumber = ++columnNumber;
                        reportItem.BudgetMoney = monthlyItem.Money;
                        BEBudgetMonthlyItem targetThisYearMonthlyItem = report.ThisYearResult.Find(delegate(
                                            BEBudgetMonthlyItem target)
                                        {
                                            return target.Month == monthlyItem.Month;
                                        });
                        if (targetThisYearMonthlyItem != null)
                        {
                            reportItem.ResultsMoney = targetThisYearMonthlyItem.Money;
                        }
                        // PreviousYearResult is matched by the same Month directly, with no
                        // interval mapping, because this variant builds no pastIntervalDic.
                        BEBudgetMonthlyItem targetPastYearMonthlyItem = report.PreviousYearResult.Find(delegate(
                                            BEBudgetMonthlyItem target)
                                        {
                                            return target.Month == monthlyItem.Month;
                                        });
                        if (targetPastYearMonthlyItem != null)
                        {
                            reportItem.PreviousResultsMoney = targetPastYearMonthlyItem.Money;
                        }
                        comparisonReport.ItemList.Add(reportItem);
                    });
                    // Bu detail is built only for unlocked rows; a locked row gets no BuList
                    // assigned.
                    if (comparisonReport.Lock == false)
                    {
                        //部門情報設定
                        comparisonReport.BuList = new List<BEBudgetComparisonReportBu>();
                        report.Bu.ForEach(delegate(BEBudgetBuMonthlyItem buMonthlyItem)
                        {
                            BEBudgetComparisonReportBu reportBu = new BEBudgetComparisonReportBu();
                            reportBu.BuId = buMonthlyItem.BuId;
                            // Each Bu line restarts numbering at column 1, sharing the captured
                            // columnNumber with the row loop.
                            columnNumber = 0;
                            buMonthlyItem.MonthlyItem.ForEach(delegate(BEBudgetMonthlyItem monthlyItem)
                            {
                                BEBudgetReportItem reportItem = new BEBudgetReportItem();
                                reportItem.ColumnNumber = ++columnNumber;
                                reportItem.BudgetMoney = monthlyItem.Money;
                                BEBudgetMonthlyItem targetThisYearMonthlyItem = buMonthlyItem.ThisYearResult.Find(delegate(
                                                    BEBudgetMonthlyItem target)
                                                {
                                                    return target.Month == monthlyItem.Month;
                                                });
                                if (targetThisYearMonthlyItem != null)
                                {
                                    reportItem.ResultsMoney = targetThisYearMonthlyItem.Money;
                                }
                                reportBu.ItemList.Add(reportItem);
                            });
                            comparisonReport.BuList.Add(reportBu);
                        });
                    }
                }
                // Rows of other paper types, or whose flag is off, are discarded, as in the plain
                // variant.
                if (outputPL && report.PaperType == PaperType.PLType01)
                {//損益計算書の場合
                    plList.Add(comparisonReport);
                }
                else if (outputCR && report.PaperType == PaperType.CRType01)
                {//貸借対照表の場合
                    crList.Add(comparisonReport);
                }
            });

            // Totals here use SetTotalReportItem with 1 and the number of caller intervals as
            // given, not the calculator-based SetTotalReportItems.
            plList = methodContext.SetTotalReportItem(plList, 1, beCondition.IntervalList.Count);
            crList = methodContext.SetTotalReportItem(crList, 1, beCondition.IntervalList.Count);

            //差異計算
            BEBudgetComparisonReport.CalcDiffAndRatio(plList);
            BEBudgetComparisonReport.CalcDiffAndRatio(crList);

            // Kmk is cleared only after totals and differences are computed.
            plList.ForEach(delegate(BEBudgetComparisonReport target)
            {
                target.Kmk = null;
            });
            crList.ForEach(delegate(BEBudgetComparisonReport target)
            {
                target.Kmk = null;
            });

            result.PLList = plList;
            result.CRList = crList;

            return result;
        }

        /// <summary>
        /// データ整合性チェック
        /// </summary>
        /// <param name="methodContext">処理コンテキスト</param>
        /// <param name="beCondition">検索条件指示を表すEntity</param>
        /// <returns>チェック結果</returns>
        private BIBudgetComparisonReportResult ValidateConstraints_Bu(BCBudgetComparisonReportMethodContext methodContext, BEAccCondition beCondition)
        {
            // The first round checks only that the condition exists and validates. Later steps
            // read master data, so they need it to pass first.
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintCondition(delegate
            {
                return beCondition.Validate_BudgetComparisonReport(false);
            }));

            // A failure in the first round returns before any sync or XComp retrieval.
            BIBudgetComparisonReportResult result = (BIBudgetComparisonReportResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Only BuGroup masters are synced, and only for group calculation. Non-group Bu runs
            // skip the sync step entirely.
            if (beCondition.BuCalcType == BuCalcType.BuGroup)
            {//部門グループ計算の場合
                BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
                syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
                if (syncCacher.SyncCacheLocalMasters() == false)
                {//ローカルマスタ同期キャッシュに失敗した場合
                    result.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                    result.InnerResult = syncCacher.Result;
                    return result;
                }
            }

            // On failure the result from the first round is returned, with any error reported
            // through the method context.
            if (methodContext.RetrieveXComp() == false)
            {//自社情報Entityの取得ができなかった場合
                return result;
            }

            #region データ整合性チェック(2)
            //集計単位階層パターンの整合性チェック
            methodContext.Constraints.Clear();
            // The list was cleared just above, so the second CheckConstraints runs only these
            // constraints and not the first round again.
            methodContext.Constraints.Add(new ConstraintBuPatternConsistency());
            //マスタロック・集計単位モードロックチェック
            methodContext.Constraints.Add(new ConstraintRefMasterLock(
                ConstraintRefMasterLock.CheckEntityType.Bu, ConstraintRefMasterLock.MessageType.Calc));
            //計算書パターン存在チェック（残高試算表のみ）
            methodContext.Constraints.Add(new ConstraintCalcPatternExist(ConstraintCalcPatternExist.CheckType.TrialBalance));
            // The group-only constraints require the selected BuGroup to exist and check its
            // entries across the period.
            if (beCondition.BuCalcType == BuCalcType.BuGroup)
            {//部門グループを集計する場合のみ(部門グループ有無チェック)
                methodContext.Constraints.Add(new ConstraintExistBuGroup());
                //指定した集計単位グループ中に未使用(同一期間内)の集計単位があるかチェック
                methodContext.Constraints.Add(new ConstraintExistEntryInAllBuGroup());
            }
            #endregion

            // This return value replaces the caller's result object, so its Status is what
            // CalculateOutput_Bu tests.
            return (BIBudgetComparisonReportResult)methodContext.CheckConstraints();
        }

        /// <summary>
        /// Returns true when any MonthlyItem is non-zero or, failing that, any ThisYearResult entry
        /// is non-zero. PreviousYearResult is ignored.
        /// </summary>
        private static Boolean ExistsBuMoney(BEBudgetBuMonthlyItem buItem)
        {
            Boolean money = buItem.MonthlyItem.Exists(delegate(BEBudgetMonthlyItem target)
            {
                return target.Money != decimal.Zero;
            });
            if (!money)
            {
                money = buItem.ThisYearResult.Exists(delegate(BEBudgetMonthlyItem target)
                {
                    return target.Money != decimal.Zero;
                });
            }
            return money;
        }

        #endregion // CalculateOutput_Bu()(部門を出力する場合)

        #region CalculateOutput_Analysis()
        /// <summary>
        /// 予算実績比較表(分析帳票)を計算し結果を出力する。
        /// </summary>
        /// <param name="beCondition">検索条件指示を表すEntity</param>
        /// <param name="sheetTypeFlags">対象帳票</param>
        /// <returns>予算実績比較表計算処理の結果Entity</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Calculate, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BIBudgetAnalysisReportResult CalculateOutput_Analysis(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags)
        {
            // The analysis variant takes no flag check or constraints here; the method context is
            // built around an analysis result and the whole calculation happens in
            // CalculateOutput_Analysis-related context code.
            BCBudgetComparisonReportMethodContext methodContext =
                new BCBudgetComparisonReportMethodContext(new BIBudgetAnalysisReportResult());
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_CalculateOutput;

            // sheetTypeFlags is handed to the context unchanged.
            return methodContext.CalculateOutputBudgetAnalysisReport(sheetTypeFlags);
        }

        #endregion // CalculateOutput_Analysis()

        #region FindOutputCandidate()

        /// <summary>
        /// 対象候補を計算し結果を出力する。
        /// </summary>
        /// <param name="beCondition">検索条件指示を表すEntity</param>
        /// <param name="buOutputCondition">集計単位出力指示を表すEntity</param>
        /// <param name="isPastZan">前年残の有無</param>
        /// <returns>BusinessEntityResultを継承した出力候補クラスのインスタンス</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition, Boolean isPastZan)
        {
            // Target stays unassigned on every early return. It is set only at the end from the
            // collected conditions.
            BusinessEntityResult<List<BEOutputCandidate>> result = new BusinessEntityResult<List<BEOutputCandidate>>();

            // BuGroup local masters are synced before the group lookup below.
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (syncCacher.SyncCacheLocalMasters() == false)
            {//ローカルマスタ同期キャッシュに失敗した場合
                result.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                result.InnerResult = syncCacher.Result;
                return result;
            }
            BCBudgetComparisonReportMethodContext methodContext = new BCBudgetComparisonReportMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_FindOutputCandidate;

            // Both the condition and buOutputCondition must be non-null, and the validate and spec
            // checks follow them in the queue.
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(
                ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition));
            methodContext.Constraints.Add(new ExceptionConstraintCondition(delegate
            {
                return beCondition.Validate_BudgetComparisonReport(false);
            }));
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));

            // The checked result replaces the first result object. From here on, every return
            // hands back that object.
            result = (BusinessEntityResult<List<BEOutputCandidate>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // XComp is needed by the balance conditions built in the loop below.
            if (methodContext.RetrieveXComp() == false)
            {//自社情報Entityの取得ができなかった場合
                return result;
            }

            // The previous term is retrieved only when isPastZan is set. A failure returns the
            // result without a candidate list.
            if (isPastZan && !methodContext.RetrievePreviousPastCompTerm())
            {//前年残を取得する場合で、前年の期間情報取得ができなかった場合
                return result;
            }

            List<BuCondition> buConditionList = new List<BuCondition>();
            // TOTAL yields exactly one fresh BuCondition. Any other SelectType uses the caller's
            // BuIdList.
            if (buOutputCondition.SelectType == SelectType.TOTAL)
            {
                buConditionList.Add(new BuCondition());
            }
            else
            {
                buConditionList.AddRange(buOutputCondition.BuIdList);
            }
            // Groups are loaded as a dictionary keyed by BuId. Group conditions absent from it, or
            // whose ExpandIdList is empty, are skipped in both branches.
            Dictionary<int, BEBuGroup> beBuGroups = BCReportTool.LoadBuGroup(900, buOutputCondition);

            List<BuCondition> targetBuConditionList = new List<BuCondition>();
            // With Is0Yen on, no data queries are made: every non-group condition and every known
            // non-empty group becomes a candidate.
            if (beCondition.OtherCondition.Is0Yen)
            {//金額0円表示On
                buConditionList.ForEach(delegate(BuCondition buCondition)
                {
                    if (buCondition.IsGroup)
                    {
                        if (!beBuGroups.ContainsKey(buCondition.BuId))
                        {
                            return;
                        }
                        BEBuGroup beBuGroup = beBuGroups[buCondition.BuId];
                        if (beBuGroup.ExpandIdList.Count == 0)
                        {
                            return;
                        }
                        // The resolved group is stored on the condition, so the returned candidate
                        // carries its BuGroup.
                        buCondition.BuGroup = beBuGroup;
                    }
                    targetBuConditionList.Add(buCondition);
                });
            }
            else
            {//金額0円表示Off
                // One budget query condition is reused for every Bu. BuId, the id collection and
                // the operator are reset at the start of each iteration.
                BEBudgetCondition budgetCondition = new BEBudgetCondition();
                budgetCondition.BudgetType = beCondition.BudgetType;
                buConditionList.ForEach(delegate(BuCondition buCondition)
                {
                    // For a non-group condition whose BuId is not positive, the query keeps BuId 0
                    // with the Like operator set here.
                    budgetCondition.BuId = 0;
                    budgetCondition.BuIdCollection.Clear();
                    budgetCondition.BuIdOperator = WhereQueryOperator.Like;
                    if (buCondition.IsGroup)
                    {
                        if ((beBuGroups == null) || (!beBuGroups.ContainsKey(buCondition.BuId)))
                        {
                            return;
                        }
                        BEBuGroup beBuGroup = beBuGroups[buCondition.BuId];
                        if (beBuGroup.ExpandIdList.Count == 0)
                        {
                            return;
                        }
                        buCondition.BuGroup = beBuGroup;//集計単位情報に集計単位グループを格納しておく
                        // Group ids are counted in chunks of at most 2000, e.g. 4500 ids give
                        // chunks of 2000, 2000 and 500. The first chunk with a positive count
                        // accepts the group and stops further queries.
                        budgetCondition.BuIdOperator = WhereQueryOperator.In;
                        for (int i = 0; i * 2000 < beBuGroup.ExpandIdList.Count; i++)
                        {
                            budgetCondition.BuIdCollection.Clear();
                            int startIndex = i * 2000;
                            int count = 2000;
                            if (startIndex + count > beBuGroup.ExpandIdList.Count)
                            {
                                count = beBuGroup.ExpandIdList.Count - startIndex;
                            }
                            budgetCondition.BuIdCollection.AddRange(beBuGroup.ExpandIdList.GetRange(startIndex, count));
                            BusinessIntResult countResult = BCFactory.Instance.CreateBCBudget().GetCount(budgetCondition);
                            // A failed count ends this condition's delegate with a return, so the
                            // Bu is skipped without the error reaching the result.
                            if (countResult.Status == BusinessStatus.Error)
                            {
                                return;
                            }
                            //対象になる場合
                            if (countResult.BusinessValue > 0)
                            {
                                targetBuConditionList.Add(buCondition);
                                // The returns inside the delegate end only this condition; ForEach
                                // moves on to the next. A group with no budget in any chunk falls
                                // through to the balance checks.
                                return;
                            }
                        }
                    }
                    else
                    {
                        // A positive BuId narrows the count to that Bu with Equal. Otherwise the
                        // reset values from the top of the iteration stay.
                        if (buCondition.BuId > 0)
                        {
                            budgetCondition.BuId = buCondition.BuId;
                            budgetCondition.BuIdOperator = WhereQueryOperator.Equal;
                        }
                        // Budget existence is tested first; balance existence is queried only for
                        // conditions with no budget rows.
                        BusinessIntResult countResult = BCFactory.Instance.CreateBCBudget().GetCount(budgetCondition);
                        if (countResult.Status == BusinessStatus.Error)
                        {
                            return;
                        }
                        //対象になる場合
                        if (countResult.BusinessValue > 0)
                        {
                            targetBuConditionList.Add(buCondition);
                            return;
                        }
                    }

                    // true asks for the current-year balance condition. A condition with a current
                    // balance is accepted without looking at the previous year.
                    var beZanCalcCondition = methodContext.CreateZanCalcCondition(beCondition, buCondition, true);
                    if (methodContext.ExistsZan(BCFactory.Instance.CreateBCZanCalcInternal().IsExist_Internal, beZanCalcCondition))
                    {
                        targetBuConditionList.Add(buCondition);
                        return;
                    }

                    // The previous-year balance is checked only when isPastZan is set.
                    if (!isPastZan)
                    {
                        return;
                    }

                    var pastZanCalcCondition = methodContext.CreateZanCalcCondition(beCondition, buCondition, false);

                    // CreateZanCalcCondition may return null for the previous year; the condition
                    // is then not accepted.
                    if (pastZanCalcCondition != null)
                    {
                        if (methodContext.ExistsZan(BCFactory.Instance.CreateBCZanCalcInternal().IsExist_Internal, pastZanCalcCondition))
                        {
                            targetBuConditionList.Add(buCondition);
                        }
                    }
                });
            }
            // Each accepted BuCondition is wrapped as a BEOutputCandidate in the order accepted.
            // No accepted conditions give an empty list, not null.
            result.Target = targetBuConditionList.ConvertAll<BEOutputCandidate>(delegate(BuCondition buCondition)
            {
                return new BEOutputCandidate()
                {
                    Bu = buCondition
                };
            });

            return result;
        }

        /// <summary>
        /// 対象候補を計算し結果を出力する。
        /// </summary>
        /// <param name="beCondition">検索条件指示を表すEntity</param>
        /// <param name="buOutputCondition">集計単位出力指示を表すEntity</param>
        /// <returns>BusinessEntityResultを継承した出力候補クラスのインスタンス</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate_Analysis(BEAccCondition beCondition, BuOutputCondition buOutputCondition)
        {
            BCBudgetComparisonReportMethodContext methodContext =
                new BCBudgetComparisonReportMethodContext(new BIBudgetAnalysisReportResult());
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_FindOutputCandidate;

            // The analysis candidate search is done entirely by the method context, which is built
            // around an analysis result object.
            return methodContext.FindOutputCandidateBudgetAnalysisReport(buOutputCondition);
        }

        #endregion // FindOutputCandidate()

        #region GetBudgetList_Internal()

        /// <summary>
        /// 予算実績比較表のデータを取得する
        /// </summary>
        /// <param name="beCondition">予算比較表Entity</param>
        /// <param name="beXComp">自社情報Entity</param>
        /// <param name="previousCompTerm">前年期間Entity</param>
        /// <param name="trialBalanceHeader">残高試算表条件ヘッダEntity</param>
        /// <param name="is0YenBu">0円部門ライン作成を行うか？</param>
        /// <returns>予算比較表処理結果Entity</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Get, ErrCode = MethodCode_GetBudgetList + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        BusinessEntityResult<List<BEBudgetReport>> IBCBudgetComparisonReportInternal.GetBudgetList_Internal(
            BEBudgetReportCondition beCondition, BEXComp beXComp,
            BEPastCompTerm previousCompTerm, BETrialBalanceHeader trialBalanceHeader, Boolean is0YenBu)
        {
            BusinessEntityResult<List<BEBudgetReport>> result = new BusinessEntityResult<List<BEBudgetReport>>();
            // This constructor takes the condition, XComp and previous term directly, so this
            // method relies on its callers to validate and to supply XComp; previousCompTerm may
            // be null.
            BCBudgetComparisonReportMethodContext methodContext = new BCBudgetComparisonReportMethodContext(result, beCondition,
                beXComp, previousCompTerm);
            methodContext.MethodCode = MethodCode_GetBudgetList;
            methodContext.TrialBalanceHeader = trialBalanceHeader;

            // Every step below reports failure by returning false. The method then returns the
            // shared result with Target still unassigned, which the callers replace with an empty
            // list after checking Status.
            if (!methodContext.RetrieveMasters_GetBudgetList())
            {
                return result;
            }
            // The BuGroup list is built only when IsCalcBuGroup is set, i.e. on the Bu path for
            // group calculation.
            if (beCondition.IsCalcBuGroup && !methodContext.SetBuGroupList())
            {
                return result;
            }
            // The steps must run in this order: report lines are calculated first, then current
            // and previous balances are added, then the report list is created from them.
            methodContext.CalcBudgetReportList();

            // IsDateZan is set true by both shown callers, so the current-year balance step runs
            // for them.
            if (beCondition.IsDateZan && !methodContext.CalcThisYearZan())
            {
                return result;
            }
            // The previous-year step runs only when the plain caller found a past term; the Bu
            // caller sets IsPastZan false.
            if (beCondition.IsPastZan && !methodContext.CalcPrevYearZan(previousCompTerm))
            {
                return result;
            }
            methodContext.CreateBudgetReportList();
            
            // Bu merging happens only on the Bu path, with is0YenBu deciding whether zero-money Bu
            // lines are kept.
            if (beCondition.IsBu && !methodContext.MergeBudgetListBu(is0YenBu, beCondition.IsCalcBuGroup))
            {
                return result;
            }
            // Item calculation and adjustment run last, after all merges, and produce
            // CalculatedReportList.
            methodContext.CalcBudgetReportListItems();
            methodContext.AdjustBudgetReportList();

            // Target is set only when every step succeeded.
            result.Target = methodContext.CalculatedReportList;
            return result;
        }

        #endregion // GetBudgetList_Internal()

        /// <summary>
        /// 予算実績比較表業務コンポーネントで出力する必要があるのかどうかを判定する。
        /// </summary>
        /// <param name="report">判定対象を表すデータ</param>
        /// <param name="totalResultMoneyCalculator">各摘要や補助における当月残を計算する機能を持つListクラス</param>
        /// <param name="isPastZan">前年残の有無</param>
        /// <returns>予算実績比較表業務コンポーネントで出力する必要があるならtrue、不要ならfalse</returns>
        private Boolean IsExistMoney(BEBudgetReport report, BudgetReportTotalResultMoneyCalculator totalResultMoneyCalculator, Boolean isPastZan)
        {
            // 科目自身の金額チェック
            if (ExistsKmkMoney(report, totalResultMoneyCalculator)) return true;

            // 前年残なら以下のチェックを行わない
            if (isPastZan) return false;

            // 摘要の金額チェック
            if (report.Rem.Count > 0 && ExistsRemMoney(report, totalResultMoneyCalculator)) return true;

            // 補助の金額チェック
            if (report.Hojo.Count > 0 && ExistsHojoMoney(report, totalResultMoneyCalculator)) return true;

            // Reached only when the row itself has no money and, unless isPastZan stopped earlier,
            // no Rem or Hojo entry has any; such a row is pruned by the caller.
            return false;
        }

        /// <summary>
        /// 科目自身の金額チェック
        /// </summary>
        /// <param name="report">対象データ</param>
        /// <param name="totalResultMoneyCalculator">摘要や補助ごとの中間的な計算を保持し計算する機能を持つオブジェクト</param>
        /// <returns>金額があるならtrue</returns>
        private Boolean ExistsKmkMoney(BEBudgetReport report, BudgetReportTotalResultMoneyCalculator totalResultMoneyCalculator)
        {
            // Own money counts in any of MonthlyItem, PreviousYearResult or ThisYearResult.
            // Failing that, the calculator is asked about the row's KmkId when it exists.
            if (IsExistMoneyCore(report.MonthlyItem, report.PreviousYearResult, report.ThisYearResult)) return true;
            if (totalResultMoneyCalculator != null && totalResultMoneyCalculator.ExistsMoney(report.KmkId)) return true;
            return false;
        }

        /// <summary>
        /// 摘要の金額チェック
        /// </summary>
        /// <param name="report">対象データ</param>
        /// <param name="totalResultMoneyCalculator">摘要や補助ごとの中間的な計算を保持し計算する機能を持つオブジェクト</param>
        /// <returns>金額があるならtrue</returns>
        private Boolean ExistsRemMoney(BEBudgetReport report, BudgetReportTotalResultMoneyCalculator totalResultMoneyCalculator)
        {
            // A Rem entry counts when its budget or this-year money is non-zero, or when the
            // calculator reports money for this KmkId and Summary pair. Rem has no previous-year
            // list, so null is passed for it.
            return report.Rem.Exists(delegate(BEBudgetRemMonthlyItem remItem)
            {
                if (IsExistMoneyCore(remItem.MonthlyItem, null, remItem.ThisYearResult)) return true;
                if (totalResultMoneyCalculator != null && totalResultMoneyCalculator.ExistsMoney(report.KmkId, remItem.Summary))
                {
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// 補助の金額チェック
        /// </summary>
        /// <param name="report">対象データ</param>
        /// <param name="totalResultMoneyCalculator">摘要や補助ごとの中間的な計算を保持し計算する機能を持つオブジェクト</param>
        /// <returns>金額があるならtrue</returns>
        private Boolean ExistsHojoMoney(BEBudgetReport report, BudgetReportTotalResultMoneyCalculator totalResultMoneyCalculator)
        {
            // Hojo entries are checked the same way, keyed by KmkId and HojoId for the calculator.
            return report.Hojo.Exists(delegate(BEBudgetHojoMonthlyItem hojoItem)
            {
                if (IsExistMoneyCore(hojoItem.MonthlyItem, null, hojoItem.ThisYearResult)) return true;
                if (totalResultMoneyCalculator != null && totalResultMoneyCalculator.ExistsMoney(report.KmkId, hojoItem.HojoId))
                {
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// 予算実績比較表(部門)業務コンポーネントで出力する必要があるのかどうかを判定する。
        /// </summary>
        /// <param name="report">判定対象を表すデータ</param>
        /// <returns>予算実績比較表(部門)業務コンポーネントで出力する必要があるならtrue、不要ならfalse</returns>
        private Boolean IsExistMoney_Bu(BEBudgetReport report)
        {
            // 科目自身の金額チェック
            if (IsExistMoneyCore(report.MonthlyItem, report.PreviousYearResult, report.ThisYearResult))
            {
                // Own money in any of the three lists keeps the Kmk row.
                return true;
            }

            // 部門の金額チェック
            if (report.Bu.Count > 0)
            {
                // Any remaining Bu line keeps the row. The caller removes zero-money Bu lines
                // first, so a remaining line means one with money.
                return true;
            }

            return false;
        }

        /// <summary>
        /// 金額チェック
        /// </summary>
        /// <param name="monthlyItems">１～１２月分データ</param>
        /// <param name="prevItems">前年１～１２月分データ</param>
        /// <param name="thisItems">当年１～１２月分データ</param>
        /// <returns>金額があるならtrue</returns>
        private Boolean IsExistMoneyCore(List<BEBudgetMonthlyItem> monthlyItems, List<BEBudgetMonthlyItem> prevItems, List<BEBudgetMonthlyItem> thisItems)
        {
            // Null and empty lists count as having no money, so callers can pass null for a list
            // they do not have.
            Func<List<BEBudgetMonthlyItem>, Boolean> existsFunc = delegate(List<BEBudgetMonthlyItem> items)
            {
                if (items == null || items.Count == 0)
                {
                    return false;
                }
                // Only exact non-zero Money counts; Ratio is ignored.
                return items.Exists(delegate(BEBudgetMonthlyItem target) { return target.Money != decimal.Zero; });
            };

            // Lists are checked in order monthly, previous, this-year, stopping at the first hit.
            // For example, all-zero monthly items, a null previous list and this-year amounts 0
            // and 5 give true.
            if (existsFunc(monthlyItems))
            {
                return true;
            }
            if (existsFunc(prevItems))
            {
                return true;
            }
            return existsFunc(thisItems);
        }

    }
}
