/*
 * Reads, writes, redistributes and copies monthly budget data and the summary rows attached to it.
 * Most public methods follow one pattern: build a BCBudgetMethodContext around a result, register
 * constraint objects, run CheckConstraints, return early on error, and only then call the DABudget
 * data layer. A budget line is stored as one BEBudgetCore row per active month range, built by
 * CreateBaseCoreList. The amount is written to DrMoney or CrMoney by the account's DrCrMode and
 * read back as the net in that direction. Summary rows exist per department and as a department-0
 * set, and the deleting methods renumber the remaining SummaryOrder values from 1. Unique and
 * foreign key violations raised by inserts become "009"/"010" and "007" constraint errors; any
 * other constraint name is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    #region BCBudget - 予算

    /// <summary>
    /// 予算の BC です。
    /// </summary>
    [ExceptionContext("予算データ", "BCBUD", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext]
    [OperationLogContext]
    public class BCBudget : ContextBoundObject, IBCBudgetInternal, IBCBudget
    {
        #region Members

        /// <summary>
        /// Entity label passed as the first argument of the not-exist-reference and unique-id
        /// messages built in the catch blocks and in BatchCreate.
        /// </summary>
        internal const string Info = "予算データ";

        /// <summary>
        /// Prefix shared by every method code below; the ExceptionContext attribute on the class
        /// repeats the same literal.
        /// </summary>
        internal const string ErrCode = "BCBUD";
        /// <summary>
        /// Suffix joined to a method code in each MethodException attribute, so Modify's attribute
        /// carries "BCBUD020" + "900" = "BCBUD020900".
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// Method codes are assigned to methodContext.MethodCode, and each one, joined with
        /// ExpErrCode, also appears in the matching MethodException attribute. Find and GetCount
        /// both put MethodCode_GetCount on their context.
        /// </summary>
        private const string MethodCode_Modify = "BCBUD020";
        private const string MethodCode_Find = "BCBUD050";
        private const string MethodCode_GetCount = "BCBUD070";
        private const string MethodCode_GetDataCount = "BCBUD071";

        private const string MethodCode_GetBudgetList = "BCBUD307";
        private const string MethodCode_GetInputBudgetMonth = "BCBUD353";

        private const string MethodCode_AddRem = "BCBUD512";
        private const string MethodCode_ReflectRem = "BCBUD513";
        private const string MethodCode_ChangeRem = "BCBUD514";

        private const string MethodCode_ExchangeOrder = "BCBUD515";

        private const string MethodCode_BatchErase_Internal = "BCBUD701";
        private const string MethodCode_Initialize_Internal = "BCBUD703";

        private const string MethodCode_EraseRem = "BCBUD721";

        private const string MethodCode_ContainsCRKmk_Internal = "BCBUD915";
        private const string MethodCode_GetKmkTotal_Internal = "BCBUD917";
        private const string MethodCode_GetBudgetTable = "BCBUD916";

        private const string MethodCode_BatchCreate = "BCBUD601";

        private const string MethodCode_ClearHsID = "BCBUD922";
        private const string MethodCode_UpdateDistribution = "BCBUD657";
        private const string MethodCode_BatchModify = "BCBUD603";

        private const string MethodCode_ReflectKmkMoney = "BCBUD666";
        private const string MethodCode_BatchReflectAllKmkMoney = "BCBUD668";

        /// <summary>
        /// Used by Copy_Internal, both on its context and in its attribute.
        /// </summary>
        private const string MethodCode_Copy_Internal = "BCBUD661";


        /// <summary>
        /// Builds the month skeleton that ReflectRem, ChangeRem, BatchCreate, UpdateDistribution,
        /// AddRemCore and ModifyCore fill with key fields and amounts. The number of rows each of
        /// them writes per budget line therefore equals the number of active month ranges. An empty
        /// or fully inactive range list gives an empty list, and then nothing is inserted.
        /// </summary>
        private List<BEBudgetCore> CreateBaseCoreList(List<BEMonthRange> monthRangeList)
        {
            List<BEBudgetCore> budgetCoreList = new List<BEBudgetCore>();

            monthRangeList.ForEach(monthRange =>
            {
                if (monthRange.State == false)
                {
                    // Returning from the ForEach lambda skips only this inactive month; the loop
                    // goes on with the next range.
                    return;
                }

                BEBudgetCore budgetCore = new BEBudgetCore();
                // Month is stored as a yyyymmdd integer with day 00: Year*10000 + Month*100, so
                // month 4 of year Y becomes Y0400. Every row built from this list carries that
                // day-00 form.
                budgetCore.Month = new IntDate(monthRange.Year * 10000 + monthRange.Month * 100);

                budgetCoreList.Add(budgetCore);
            });

            return budgetCoreList;
        }

        #endregion

        #region Modify

        /// <summary>
        /// 予算の追加・更新を行います。
        /// </summary>
        /// <param name="beBudget">予算</param>
        /// <returns>更新結果</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEBudget> Modify(BEBudget beBudget)
        {
            // With null for XComp, department and account, ModifyCore has its context load them.
            // updateCheck true makes it read the stored rows first, and allContaintsCheck true
            // adds the not-null, spec, lock, unique-month and input-lock checks. A targetRemOrder
            // of 0 lets a summary budget take its stored order.
            return this.ModifyCore(beBudget, 0, null, null, null, true, true);
        }

        #endregion

        #region Find

        /// <summary>
        /// 予算の一括取得を行います。
        /// </summary>
        /// <param name="beCondition">予算条件</param>
        /// <returns>予算一括取得結果</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEBudget>> Find(BEBudgetCondition beCondition)
        {
            // The condition goes on the context so the spec constraint can validate it. The same
            // context later supplies XComp and the master locks.
            BusinessEntityResult<List<BEBudget>> result = new BusinessEntityResult<List<BEBudget>>();
            BCBudgetMethodContext methodContext = new BCBudgetMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_GetCount;

            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec(false));

            result = (BusinessEntityResult<List<BEBudget>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // XComp supplies the month ranges that shape every BEBudget's monthly items and the
            // company's default account attribute pattern used to load accounts.
            if (methodContext.RetrieveXComp() == false)
            {
                return result;
            }

            // Master locks are loaded before the list is built, so CheckMasterLock can be given
            // the finished list at the end.
            if (methodContext.RetrieveMasterLocks() == false)
            {
                return result;
            }

            // Loads every account of the default pattern in one call and indexes it by Id. Each
            // stored row's account then costs one dictionary lookup. ToDictionary throws if two
            // accounts share an Id.
            BusinessEntityResult<List<BEKmk>> kmkResult
                = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition()
                {
                    Pattern = methodContext.XComp.Comp.DefaultKmkAttributePattern
                });

            if (kmkResult.Status == BusinessStatus.Error)
            {
                // Copies the inner error code from its ninth character on, plus its message, onto
                // this method's result and nests the inner result for the caller.
                methodContext.SetConstraintError(kmkResult.ErrorCode.Substring(8), kmkResult.ErrorMessage);
                result.InnerResult = kmkResult;
                return result;
            }

            Dictionary<int, BEKmk> kmkDictionary
                = kmkResult.Target.ToDictionary(target => target.Id);

            // The data layer returns one row per stored month. The loop folds those rows into one
            // BEBudget per key.
            List<BEBudgetCore> coreList
                = DAFactory.Instance.CreateDABudget().Select(beCondition);

            Dictionary<string, BEBudget> dict = new Dictionary<string, BEBudget>();

            foreach (BEBudgetCore core in coreList)
            {
                // The key groups rows by budget type, department, account, sub-account and summary
                // order. Month is left out so the monthly rows of one line share a key. The
                // summary text is not in the key, only its order. Example: type T, department 3,
                // account 10, sub-account 0, order 2 give "[T] [3] [10] [0] [2]".
                string key = string.Format("[{0}] [{1}] [{2}] [{3}] [{4}]"
                                , core.BudgetType, core.BuId, core.KmkId, core.HojoId, core.SummaryOrder);

                BEBudget budget = null;
                if (dict.TryGetValue(key, out budget) == false)
                {
                    BEKmk kmk = null;
                    // A row whose account is not among the loaded accounts is skipped. No budget
                    // is created for its key, so every other row with that key also reaches this
                    // test and is skipped too.
                    if (kmkDictionary.TryGetValue(core.KmkId, out kmk) == false)
                    {
                        continue;
                    }

                    budget = new BEBudget();
                    budget.BudgetType = core.BudgetType;
                    budget.BuId = core.BuId;
                    budget.DistributionMode = core.DistributionMode;
                    budget.DrCrMode = kmk.DrCrMode;
                    budget.KmkId = core.KmkId;
                    budget.HojoId = core.HojoId;
                    // HsId, Summary and DistributionMode come from the first row seen for the key;
                    // later rows of the same key do not change them.
                    budget.HsId = core.HsId;
                    budget.Summary = core.Summary;
                    // Monthly items are pre-created for each active month, so a month with no
                    // stored row keeps its default Money.
                    budget.MonthlyItem = CreateMonthlyItems(methodContext.XComp.MonthRanges);

                    dict.Add(key, budget);
                }

                // The budget keeps the latest UpdateTime among all of its rows.
                if (budget.UpdateTime < core.UpdateTime)
                {
                    budget.UpdateTime = core.UpdateTime;
                }

                // Matches on the month number only (core.Month.Month). A row for a month outside
                // the active ranges finds no item and is ignored. Two rows of one key with the
                // same month number leave the later row's amount.
                BEBudgetMonthlyItem monthlyItem = budget.MonthlyItem.Find(
                    target => target.Month == core.Month.Month);

                if (monthlyItem != null)
                {
                    // The shown amount is the net in the account's own direction. Example: DrMoney
                    // 500 and CrMoney 200 give 300 for a Dr account and -300 for a Cr account. Any
                    // other DrCrMode leaves Money as it was.
                    switch (budget.DrCrMode)
                    {
                        case DrCrMode.Dr:
                            monthlyItem.Money = core.DrMoney - core.CrMoney;
                            break;

                        case DrCrMode.Cr:
                            monthlyItem.Money = core.CrMoney - core.DrMoney;
                            break;
                    }
                }
            }

            List<BEBudget> budgetList = dict.Values.ToList();
            // CheckMasterLock receives the complete list after all rows are folded, using the
            // master locks loaded before the loop.
            methodContext.CheckMasterLock(budgetList);

            result.Target = budgetList;

            return result;
        }

        /// <summary>
        /// 予算を取得します。
        /// </summary>
        /// <param name="beCondition">予算条件</param>
        /// <returns>予算のリストを格納した BusinessIntResult クラスのインスタンス</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessIntResult GetCount(BEBudgetCondition beCondition)
        {
            BusinessIntResult result = new BusinessIntResult();
            BCMethodContext methodContext = new BCBudgetMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_GetCount;

            // Uses the parameterless condition spec, while Find passes false to the same
            // constraint.
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            result = (BusinessIntResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // The count comes straight from SelectCount with the caller's condition; no account
            // lookup or grouping happens here.
            result.BusinessValue = DAFactory.Instance.CreateDABudget().SelectCount(beCondition);

            return result;
        }

        /// <summary>
        /// 予算データの件数を取得します。
        /// </summary>
        /// <returns>データ件数</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetDataCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessIntResult GetDataCount()
        {
            // No context, constraints or lock: the value is whatever SelectDataCount reports.
            return new BusinessIntResult()
            {
                BusinessValue = DAFactory.Instance.CreateDABudget().SelectDataCount(),
            };
        }

        #endregion

        #region GetBudgetList

        /// <summary>
        /// 前年度比較表と同様のロジックを参照し、画面に表示する予算集計表を取得します。
        /// </summary>
        /// <param name="beCondition">取得条件</param>
        /// <param name="isOmit">省略の可否。</param>
        /// <param name="forUpdate">true の場合、取得結果を後続の処理で更新することを意味します。ロックを取るかどうかの判定に使用します。</param>
        /// <returns>予算一覧</returns>
        [MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_GetBudgetList + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<List<BEBudgetReport>> GetBudgetList(BEAccCondition beCondition, bool isOmit, bool forUpdate)
        {
            // Builds the budget entry grid from the budget comparison report logic, then prunes it
            // and zeroes locked lines before returning it with the exclusive lock record.
            BusinessEntityWithLockResult<List<BEBudgetReport>> result = new BusinessEntityWithLockResult<List<BEBudgetReport>>();
            BCBudgetMethodContext methodContext = new BCBudgetMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_GetBudgetList;

            // 条件チェック
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // The lambda defers Validate_Budget until the constraint runs, so building the list
            // does not dereference beCondition; the not-null constraint is added ahead of it.
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_Budget(false)));
            methodContext.Constraints.Add(new ConstraintBudgetBuManageMode());

            // When the caller intends to update, a lock is begun during the checks. A positive
            // department id locks that department; department 0, or a null condition, begins all
            // locks. The null-safe test keeps a null condition from throwing here, leaving the
            // not-null constraint to report it.
            if (forUpdate == true)
            {
                if (beCondition != null && beCondition.BuCondition.BuId > 0)
                {
                    methodContext.Constraints.Add(new ConstraintBeginLock());
                }
                else
                {
                    methodContext.Constraints.Add(new ConstraintBeginAllLocks());
                }
            }

            methodContext.Constraints.Add(new ConstraintBudgetExistRefMaster());

            result = (BusinessEntityWithLockResult<List<BEBudgetReport>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // The month ranges in XComp become the report's intervals below, one per active month.
            if (methodContext.RetrieveXComp() == false)
            {
                return result;
            }

            if (methodContext.RetrieveMasterLocks() == false)
            {
                return result;
            }

            // Only the valid one-year-back comparison term is asked for. If none comes back,
            // IsPastZan is false and the report is built without previous-year balances.
            BusinessEntityResult<List<BEPastCompTerm>> pastCompTermResult
                = BCFactory.Instance.CreateBCPastCompTerm().Find(new BEPastCompTermCondition()
                {
                    YearBefore = YearBefore.Before1Year,
                    ValidTermOnly = true
                });

            if (pastCompTermResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(pastCompTermResult.ErrorCode.Substring(8), pastCompTermResult.ErrorMessage);
                result.InnerResult = pastCompTermResult;
                return result;
            }

            BEPastCompTerm bePastCompTerm = null;
            // The first term returned is used; any others are ignored.
            if (pastCompTermResult.Target.Count > 0)
            {
                bePastCompTerm = pastCompTermResult.Target[0];
            }

            BEBudgetReportCondition beReportCondition = new BEBudgetReportCondition();
            beReportCondition.BuCondition = beCondition.BuCondition;
            beReportCondition.BudgetType = beCondition.BudgetType;
            beReportCondition.IsAddition = false;
            beReportCondition.IsDateZan = false;
            beReportCondition.IsInTax = beCondition.OtherCondition.IsInTax;
            beReportCondition.IsPastZan = (bePastCompTerm != null);
            beReportCondition.JournalClassFrom = beCondition.JournalClassFrom;
            beReportCondition.JournalClassTo = beCondition.JournalClassTo;
            beReportCondition.ManageClassType = beCondition.ManageClassType;
            // Both affiliated and non-affiliated sheet types are requested, so the grid does not
            // depend on sheet affiliation.
            beReportCondition.SheetTypeFlags = OutputSheetTypeFlags.Affiliated | OutputSheetTypeFlags.NotAffiliated;
            beReportCondition.IgnoreEdit = true;

            // Each active month range becomes one interval from FromDate to ToDate, giving one
            // report column per active month.
            methodContext.XComp.MonthRanges.ForEach(monthRange =>
            {
                if (monthRange.State == false)
                {
                    return;
                }

                PeriodDate period = new PeriodDate();
                period.DateFrom = monthRange.FromDate;
                period.DateTo = monthRange.ToDate;

                beReportCondition.IntervalList.Add(period);
            });

            // Previous-year intervals are single month markers: both ends hold the same yyyymm00
            // value, e.g. month 4 of year Y gives Y0400 to Y0400.
            if (beReportCondition.IsPastZan == true)
            {
                bePastCompTerm.PastMonthRangeList.ForEach(monthRange =>
                {
                    if (monthRange.State == false)
                    {
                        return;
                    }

                    PeriodDate period = new PeriodDate();
                    period.DateFrom = new IntDate(monthRange.Year * 10000 + monthRange.Month * 100);
                    period.DateTo = period.DateFrom;

                    beReportCondition.PreviousIntervalList.Add(period);
                });
            }

            BusinessEntityResult<List<BEBudgetReport>> budgetResult
                = BCFactory.Instance.CreateBCBudgetComparisonReportInternal().GetBudgetList_Internal(beReportCondition, methodContext.XComp, bePastCompTerm, null, true);

            if (budgetResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(budgetResult.ErrorCode.Substring(8), budgetResult.ErrorMessage);
                result.InnerResult = budgetResult;
                return result;
            }

            // The report list is pruned in place; the same list object becomes result.Target.
            List<BEBudgetReport> reports = budgetResult.Target;

            // This single pass both filters and mutates. Total lines are always removed; the
            // existing note says they were kept only until group names were fetched. Account lines
            // may be trimmed and removed, and locked lines stay but have their figures zeroed.
            reports.RemoveAll(report =>
            {   // 省略前集計行(集計名取得後除外)
                if (report.DisplayItemType == DisplayItemType.Total)
                {
                    return true;
                }

                // Trimming runs only when zero-yen lines are not wanted. With Is0Yen true, every
                // account line is kept with all its summary and sub-account rows, even when every
                // amount is zero.
                if (!beCondition.OtherCondition.Is0Yen &&
                    report.DisplayItemType == DisplayItemType.Kmk)
                {
                    // With isOmit true, both helpers drop every summary and sub-account row, so
                    // only the account's own monthly amounts decide whether the line stays.
                    RemoveRem(report, isOmit);
                    RemoveHojo(report, isOmit);

                    // Example: after trimming, a line with no summaries, no sub-accounts and 0 in
                    // every month is removed. The same line with 100 in one month is kept.
                    if (report.Rem.Count == 0 && report.Hojo.Count == 0)
                    {
                        if (!report.MonthlyItem.Exists(target => target.Money != 0))
                        {
                            return true;
                        }
                    }
                }

                // A line whose department or account lock type is NotExecptDelete stays visible.
                // Its monthly, this-year, previous-year, half-year and total figures all read 0,
                // both money and ratio.
                if (report.BuLockType == MasterLockType.NotExecptDelete ||
                    report.KmkLockType == MasterLockType.NotExecptDelete)
                {   // データロック
                    // The chained assignment sets Ratio to 0 and then Money to that value, so both
                    // end at 0.
                    report.MonthlyItem.ForEach(target => target.Money = target.Ratio = 0);
                    report.ThisYearResult.ForEach(target => target.Money = target.Ratio = 0);
                    report.PreviousYearResult.ForEach(target => target.Money = target.Ratio = 0);
                    report.FirstHalf.Money = 0;
                    report.FirstHalf.Ratio = 0;
                    report.SecondHalf.Money = 0;
                    report.SecondHalf.Ratio = 0;
                    report.Total.Money = 0;
                    report.Total.Ratio = 0;
                }

                return false;
            });

            // Second pass over the already pruned list: it flags calculated lines whose inputs are
            // gone. Non-calculated lines are never flagged.
            TrialBalanceTool.RemoveAxis(collection: reports, isRemoved: delegate(BEBudgetReport report)
            {
                if (report.DisplayItemType != DisplayItemType.Calc)
                {
                    return false;
                }

                bool isLivingKmk = false;

                // A Group line lives when some remaining account line belongs to one of its group
                // types. A Range line lives when some remaining account line's Id is in its child
                // list. Any other CalcWay leaves isLivingKmk false, so that line is flagged.
                if (report.CalcWay == CalcWay.Group)
                {
                    isLivingKmk = report.GroupTypeList.Exists(groupType =>
                    {
                        return reports.Exists(targetReport => targetReport.DisplayItemType == DisplayItemType.Kmk
                            ? targetReport.Kmk.IsGroupType(groupType) : false);
                    });
                }
                else if (report.CalcWay == CalcWay.Range)
                {
                    isLivingKmk = report.ChildKmkIdList.Exists(kmkId =>
                    {
                        return reports.Exists(targetReport => targetReport.DisplayItemType == DisplayItemType.Kmk
                            ? targetReport.KmkId == kmkId : false);
                    });
                }

                return isLivingKmk == false;
            });

            // The account object and each sub-account's Hojo object are cleared before returning,
            // so callers get ids only. UpdateDistribution, which needs Kmk.DrCrMode, joins
            // accounts back itself.
            reports.ForEach(target =>
            {
                target.Kmk = null;
                target.Hojo.ForEach(hojoMonthlyItem => hojoMonthlyItem.Hojo = null);
            });

            result.Target = reports;
            // Hands back the lock record begun during the checks when forUpdate was true.
            result.ExclusiveRecord = methodContext.ExclusiveRecord;

            return result;
        }

        /// <summary>
        /// Trims an account line's summary rows. With isOmitRem true, every row goes. Otherwise
        /// rows whose months are all zero go, and rows of type ERROR are always kept. If exactly
        /// one row remains, it is cleared as well.
        /// </summary>
        private void RemoveRem(BEBudgetReport report, bool isOmitRem)
        {
            report.Rem.RemoveAll(
                    remMonthlyItem =>
                    {
                        if (isOmitRem)
                        {
                            return true;
                        }

                        // Example: rows A (all 0), B (50 in one month) and C (ERROR) leave B and
                        // C. Rows A and B leave only B, which the single-row rule then clears.
                        if (remMonthlyItem.Type == DataType.ERROR)
                        {
                            return false;
                        }

                        return !remMonthlyItem.MonthlyItem.Exists(target => target.Money != 0);
                    });

            // A count of exactly 1 clears the list; 0 or 2+ rows are left as they are.
            if (report.Rem.Count == 1)
            {
                report.Rem.Clear();
            }
        }

        /// <summary>
        /// Applies the same rules to sub-account rows: drop all when isOmitHojo is true, otherwise
        /// drop all-zero rows except ERROR ones, then clear a lone survivor.
        /// </summary>
        private void RemoveHojo(BEBudgetReport report, bool isOmitHojo)
        {
            report.Hojo.RemoveAll(
                hojoMonthlyItem =>
                {
                    if (isOmitHojo)
                    {
                        return true;
                    }

                    if (hojoMonthlyItem.Type == DataType.ERROR)
                    {
                        return false;
                    }

                    return !hojoMonthlyItem.MonthlyItem.Exists(target => target.Money != 0);
                });

            // A single remaining sub-account row is cleared, so the line shows either none or at
            // least two.
            if (report.Hojo.Count == 1)
            {
                report.Hojo.Clear();
            }
        }
        #endregion

        #region private
        /// <summary>
        /// Builds a balance-calculation condition for a previous-year term. Department, manage
        /// classes and journal class range come from beCondition. The date range and YearBefore
        /// come from the term. Tax is excluded, all attribute types are included, and the
        /// calculation way is single. bePastCompTerm must not be null.
        /// </summary>
        private static BEZanCalcCondition CreateZanCalcCondition( BEAccCondition beCondition, BEPastCompTerm bePastCompTerm)
        {
            BEZanCalcCondition zanCondition = new BEZanCalcCondition();
            zanCondition.BuCondition.BuId = beCondition.BuCondition.BuId;
            zanCondition.CalcDateFrom = bePastCompTerm.StartDate;
            zanCondition.CalcDateTo = bePastCompTerm.EndDate;
            zanCondition.YearBefore = bePastCompTerm.YearBefore;
            zanCondition.CalcTypes = CalcTypeForZanCalcFlags.Balance;
            zanCondition.CalcWay = CalcWayForZanCalc.Single;
            zanCondition.IsInTax = false;
            zanCondition.KmkAttributeType = KmkAttributeType.ALL;
            zanCondition.ManageClassTypes = beCondition.ManageClassType;
            zanCondition.JournalClassFrom = beCondition.JournalClassFrom;
            zanCondition.JournalClassTo = beCondition.JournalClassTo;

            // Adds one interval per active past month, with both ends at the yyyymm00 value,
            // mirroring the previous-year intervals built in GetBudgetList.
            bePastCompTerm.PastMonthRangeList.ForEach(monthRange =>
            {
                if (monthRange.State == false)
                {
                    return;
                }

                IntDate calcDate = new IntDate(monthRange.Year * 10000 + monthRange.Month * 100);

                zanCondition.IntervalList.Add(new PeriodDate() { DateFrom = calcDate, DateTo = calcDate });
            });

            return zanCondition;
        }

        /// <summary>
        /// 有効な月度ごとの月次項目を作成します。
        /// </summary>
        /// <param name="monthRangeList">月度範囲のリスト</param>
        /// <returns>月次項目のリスト</returns>
        private static List<BEBudgetMonthlyItem> CreateMonthlyItems(List<BEMonthRange> monthRangeList)
        {
            // Creates one item per active month range holding only the month number, in range
            // order. The list therefore lines up month for month with CreateBaseCoreList's rows,
            // and lookups elsewhere match on that month number.
            List<BEBudgetMonthlyItem> monthlyItemList = new List<BEBudgetMonthlyItem>();

            monthRangeList.ForEach(monthRange =>
            {
                if (monthRange.State == false)
                {
                    return;
                }

                BEBudgetMonthlyItem monthlyItem = new BEBudgetMonthlyItem();
                monthlyItem.Month = monthRange.Month;

                monthlyItemList.Add(monthlyItem);
            });

            return monthlyItemList;
        }

        #endregion

        #region GetInputBudgetMonth

        /// <summary>
        /// 予算入力済み月度一覧を取得します。
        /// </summary>
        /// <returns>予算入力済み月度一覧を格納した BusinessEntityResult</returns>
        [MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_GetInputBudgetMonth + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<IntDate>> GetInputBudgetMonth()
        {
            // No context or constraints: returns the month list from SelectInputBudgetMonth as it
            // is.
            return new BusinessEntityResult<List<IntDate>>()
            {
                Target = DAFactory.Instance.CreateDABudget().SelectInputBudgetMonth(),
            };
        }

        #endregion

        #region AddRem

        /// <summary>
        /// 摘要行を登録します。
        /// </summary>
        /// <param name="beBudgetRemItem">摘要行</param>
        /// <returns>登録済みの摘要行一覧</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_AddRem + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEBudgetRemItem>> AddRem(BEBudgetRemItem beBudgetRemItem)
        {
            // 排他ユーザー登録用のロック
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Budget");

            // The collation is read from the current database, so the summary uniqueness check in
            // AddRemCore compares text the way the database does.
            BPContext context = CallContextAccessor.GetBPContext();
            DatabaseCollationType collationType =
                BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(context.DatabaseName).BusinessValue;

            // Calls AddRemCore with no preloaded list, account or company. Order adjustment is on,
            // the department-0 row is auto-added, and the full constraint set runs. The result is
            // the department's summary rows including the new one.
            return this.AddRemCore(beBudgetRemItem, null, null, null, collationType, true, true, true);
        }

        #endregion

        #region ReflectRem
        /// <summary>
        /// 選択されている部門の摘要行情報を指定された部門に反映します。
        /// </summary>
        /// <param name="beBudgetRemItem">摘要行</param>
        /// <param name="buIdList">反映先部門IDリスト</param>
        /// <returns>反映結果</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_ReflectRem + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult ReflectRem(BEBudgetRemItem beBudgetRemItem, List<int> buIdList)
        {
            // Copies one summary text to other departments. For each listed department, plus
            // department 0, that does not yet have the text, it inserts one row per active month
            // at the end of that department's order. Amounts stay at their defaults.
            BusinessResult result = new BusinessResult();
            BCBudgetMethodContext methodContext = new BCBudgetMethodContext(result);
            methodContext.Target = beBudgetRemItem;
            methodContext.ReflectRemTargetBuIdList = buIdList;
            methodContext.MethodCode = MethodCode_ReflectRem;
            methodContext.SetEntityName("摘要行");

            //チェック系制約の追加
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintReflectRemTargetBuListNotNull("反映先部門IDリスト"));
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintReflectRemBuListSpec());
            methodContext.Constraints.Add(new ExceptionConstraintBudgetRemBu());
            methodContext.Constraints.Add(new ConstraintInvalidBudgetManagementRemItem());
            // Locks for the target id list are begun during constraint checking; UnlockList
            // releases them at the end of the success path.
            methodContext.Constraints.Add(new ConstraintBudgetBeginLockIdList());
            methodContext.Constraints.Add(new ConstraintBudgetRemItemMasterLock());
            methodContext.Constraints.Add(new ConstraintBudgetUnusedKmk());

            // XComp is loaded before the checks run, so its month ranges are ready for the rows
            // built in the loop.
            if (methodContext.RetrieveXComp() == false)
            {
                return result;
            }

            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Collation for the per-department duplicate test below.
            BPContext context = CallContextAccessor.GetBPContext();
            BusinessResult<DatabaseCollationType> collationTypeResult
                = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(context.DatabaseName);
            DatabaseCollationType collationType = collationTypeResult.BusinessValue;

            DABudget daBudget = DAFactory.Instance.CreateDABudget();

            List<BEBudgetCore> targetCoreList = new List<BEBudgetCore>();

            // Works on a copy, so appending department 0 does not change the caller's list.
            // Example: [5, 7] becomes [5, 7, 0]. The list spec rejects ids of 0 or less, so 0 only
            // arrives here through this append.
            List<int> targetBuIdList = new List<int>();
            targetBuIdList.AddRange(buIdList);

            if (!targetBuIdList.Contains(0))
            {
                targetBuIdList.Add(0);
            }

            foreach (int buId in targetBuIdList)
            {
                // Reads the target department's existing summary rows for this type and account;
                // their count fixes the new row's position.
                List<BEBudgetRemItem> remItemList = daBudget.SelectRemItem(
                    budgetType: beBudgetRemItem.BudgetType,
                    buId: buId,
                    kmkId: beBudgetRemItem.KmkId,
                    hojoId: 0,
                    summary: null,
                    hsId: 0,
                    isAllBu: true,
                    isAllHs: true);

                // A department that already has this text (compared with the database collation)
                // is skipped, so reflecting the same text twice inserts nothing more.
                if (remItemList.Exists(target
                    => StringTool.Equals(target.Summary, beBudgetRemItem.Summary, collationType)))
                {
                    continue;
                }

                // One empty row per active month for this department, filled below with keys only.
                List<BEBudgetCore> coreList = CreateBaseCoreList(methodContext.XComp.MonthRanges);

                coreList.ForEach(beBudgetCore =>
                {
                    beBudgetCore.BudgetType = beBudgetRemItem.BudgetType;
                    beBudgetCore.BuId = buId;
                    beBudgetCore.DistributionMode = DistributionMode.PreviousRatio;
                    beBudgetCore.KmkId = beBudgetRemItem.KmkId;
                    beBudgetCore.Summary = beBudgetRemItem.Summary;
                    // Appends after the existing rows: with 3 rows present the new one gets
                    // SummaryOrder 4. DistributionMode is PreviousRatio and no amount is set.
                    beBudgetCore.SummaryOrder = remItemList.Count + 1;
                });

                targetCoreList.AddRange(coreList);

            }

            // All departments' rows go in one batch insert. A duplicate on the summary text or
            // order maps to "009"; a missing department, account, sub-account or HsId reference
            // maps to "007"; any other constraint is rethrown.
            try
            {
                int insertedCount = 0;
                daBudget.BatchInsert(targetCoreList, out insertedCount);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_Summary:
                    case DbConstraints.UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_SummaryOrder:
                        constraintError = new ConstraintUnique("009",
                            ErrorMessageConstraint.GetUniqueIdMessage2("摘要行"));
                        break;

                    default:
                        throw;
                }
                // Unique errors return through the context, so the result carries code "009" and
                // the summary-row message.
                return methodContext.SetConstraintError(constraintError);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.FK_Budget_BuId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("摘要行", "部門"));
                        break;

                    case DbConstraints.FK_Budget_KmkId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("摘要行", "勘定科目"));
                        break;

                    case DbConstraints.FK_Budget_HojoId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("摘要行", "補助科目"));
                        break;

                    case DbConstraints.FK_Budget_HsId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("摘要行", "本社支社情報"));
                        break;

                    default:
                        throw;
                }

                return methodContext.SetConstraintError(constraintError);
            }

            // Reached only after a successful insert; releases the id-list locks begun during the
            // checks.
            methodContext.UnlockList();

            return result;
        }

        #endregion
        #region ChangeRem
        /// <summary>
        /// 摘要行をを変更します。
        /// </summary>
        /// <param name="beBudgetRemItem">摘要行</param>
        /// <returns>変更後の摘要行</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_ChangeRem + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEBudgetRemItem> ChangeRem(BEBudgetRemItem beBudgetRemItem)
        {
            // Renames a summary row. The row found during the checks (SourceRemItem1, located by
            // order) gives the old text. The department-0 set is adjusted first, and then the
            // department row itself is updated to the new text.
            BusinessEntityResult<BEBudgetRemItem> result = new BusinessEntityResult<BEBudgetRemItem>();

            BPContext context = CallContextAccessor.GetBPContext();
            DatabaseCollationType collationType =
                BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(context.DatabaseName).BusinessValue;

            BCBudgetMethodContext methodContext = new BCBudgetMethodContext(result);
            methodContext.Target = beBudgetRemItem;
            methodContext.MethodCode = MethodCode_ChangeRem;
            methodContext.SetEntityName("摘要行");

            //チェック系制約の追加
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // AllIdLocked is asked for when the row targets department 0. The null-safe test keeps
            // a null argument from throwing here, so the not-null constraint can report it.
            methodContext.Constraints.Add(new ExceptionConstraintLocked()
            {
                AllIdLocked = beBudgetRemItem != null && beBudgetRemItem.BuId == 0,
            });
            methodContext.Constraints.Add(new ExceptionConstraintBudgetRemBu());
            methodContext.Constraints.Add(new ConstraintInvalidBudgetManagementRemItem());
            methodContext.Constraints.Add(new ConstraintBudgetRemItemMasterLock());
            methodContext.Constraints.Add(new ConstraintBudgetExistRefRem()
            {
                IsSearchByRemOrder = true,
            });
            // Checks the new text against stored summaries using the database collation; null
            // means no preloaded list is given.
            methodContext.Constraints.Add(new ConstraintBudgetUniqueRem(null, collationType, true));

            // 排他ユーザー登録用のロック
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Budget");

            // XComp is loaded after the sync lock is taken; its month ranges shape the
            // department-0 rows inserted below.
            if (methodContext.RetrieveXComp() == false)
            {
                return result;
            }

            result = (BusinessEntityResult<BEBudgetRemItem>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            DABudget daBudget = DAFactory.Instance.CreateDABudget();

            // Three lookups drive the branches. buNullRemItemList uses isAllBu false with the old
            // text, allBuRemItemList uses isAllBu true with the old text, and chengeRemItemList
            // uses isAllBu true with the new text.
            List<BEBudgetRemItem> buNullRemItemList
                = daBudget.SelectRemItem(
                    budgetType: beBudgetRemItem.BudgetType,
                    buId: 0,
                    kmkId: beBudgetRemItem.KmkId,
                    hojoId: 0,
                    summary: methodContext.SourceRemItem1.Summary,
                    hsId: 0,
                    isAllBu: false,
                    isAllHs: true);

            List<BEBudgetRemItem> allBuRemItemList
                = daBudget.SelectRemItem(
                    budgetType: beBudgetRemItem.BudgetType,
                    buId: 0,
                    kmkId: beBudgetRemItem.KmkId,
                    hojoId: 0,
                    summary: methodContext.SourceRemItem1.Summary,
                    hsId: 0,
                    isAllBu: true,
                    isAllHs: true);

            // Indexing [0] requires at least one stored row with the old text; the existence
            // constraint checked above is what provides it.
            BEBudgetRemItem allBuRemItemSource = allBuRemItemList[0];

            List<BEBudgetRemItem> chengeRemItemList
                = daBudget.SelectRemItem(
                    budgetType: beBudgetRemItem.BudgetType,
                    buId: 0,
                    kmkId: beBudgetRemItem.KmkId,
                    hojoId: 0,
                    summary: beBudgetRemItem.Summary,
                    hsId: 0,
                    isAllBu: true,
                    isAllHs: true);

            try
            {
                int updatedRowsCount;

                // 全部門に存在する重複していない摘要行の場合
                if (buNullRemItemList.Count > 1)
                {
                    // 変更先摘要が存在しない場合
                    if (chengeRemItemList.Count == 0)
                    {
                        //摘要行情報取得
                        List<BEBudgetRemItem> beBudgetRemItemAllList
                            = daBudget.SelectRemItem(
                                budgetType: beBudgetRemItem.BudgetType,
                                buId: 0,
                                kmkId: beBudgetRemItem.KmkId,
                                hojoId: 0,
                                summary: null,
                                hsId: 0,
                                isAllBu: true,
                                isAllHs: true);

                        // This branch runs when the isAllBu-false lookup finds more than one row
                        // with the old text and the new text is absent. The old department-0 row
                        // is kept, and a department-0 row with the new text is inserted right
                        // after it.
                        List<BEBudgetRemItem> updateTargetList = new List<BEBudgetRemItem>();

                        //指定の科目IDに紐づく摘要行の摘要順をインクリメント
                        bool isSearchedTarget = false;
                        // Rows are shifted by their position after the source row, not by
                        // comparing order values. The flag turns on at the source row itself, and
                        // every row listed after it gets +1. Example: orders 1, 2, 3 with the
                        // source at 2 give 1, 2, 4.
                        beBudgetRemItemAllList.ForEach(target =>
                        {
                            if (isSearchedTarget)
                            {
                                target.SummaryOrder++;
                                updateTargetList.Add(target);
                            }
                            else if (target.SummaryOrder == allBuRemItemSource.SummaryOrder)
                            {
                                isSearchedTarget = true;
                            }
                        });

                        int resultRowsCount;

                        if (0 < updateTargetList.Count)
                        {
                            // The write is skipped when the source row was the last one, since
                            // nothing moved.
                            daBudget.BatchUpdateSummaryOrder(updateTargetList, true, out resultRowsCount);
                        }

                        //挿入月度分の月次登録情報登録用オブジェクトの作成
                        List<BEBudgetCore> insertBudgetCoreList = CreateBaseCoreList(methodContext.XComp.MonthRanges);

                        // The department-0 rows for the new text get keys only, PreviousRatio mode
                        // and no amounts.
                        insertBudgetCoreList.ForEach(beBudgetCore =>
                        {
                            beBudgetCore.BudgetType = beBudgetRemItem.BudgetType;
                            beBudgetCore.BuId = 0;
                            beBudgetCore.DistributionMode = DistributionMode.PreviousRatio;
                            beBudgetCore.KmkId = beBudgetRemItem.KmkId;
                            beBudgetCore.Summary = beBudgetRemItem.Summary;
                            // Source order + 1 fills the gap opened by the shift: with the source
                            // at 2, the new row takes 3.
                            beBudgetCore.SummaryOrder = allBuRemItemSource.SummaryOrder + 1;
                        });

                        //全部門で一つしか存在しない摘要行の登録情報を挿入
                        daBudget.BatchInsert(insertBudgetCoreList, out resultRowsCount);
                    }
                }
                else
                {
                    // 変更先摘要が存在しない場合
                    if (chengeRemItemList.Count == 0)
                    {
                        // At most one row was found and the new text is not yet in department 0,
                        // so the department-0 row is renamed in place instead of a new one being
                        // added.
                        allBuRemItemSource.Summary = beBudgetRemItem.Summary;
                        daBudget.UpdateSummary(allBuRemItemSource, out updatedRowsCount);
                    }
                    // 変更先摘要が存在し、かつ、変更後摘要と変更前摘要の入力情報が異なる場合
                    // 摘要名と摘要順の unique エラーになる場合のみ行う
                    else if (!StringTool.Equals(beBudgetRemItem.Summary.TrimEnd(), methodContext.SourceRemItem1.Summary, collationType))
                    {
                        // 全部門の摘要が登録されているが、予算に登録する前に全部門の摘要を削除する
                        daBudget.DeleteBuNullRem(
                            beBudgetRemItem.KmkId,
                            0,
                            methodContext.SourceRemItem1.Summary,
                            new List<BudgetType>() { beBudgetRemItem.BudgetType });

                        //摘要行情報取得
                        List<BEBudgetRemItem> remItemAllList
                            = daBudget.SelectRemItem(
                                budgetType: beBudgetRemItem.BudgetType,
                                buId: 0,
                                kmkId: beBudgetRemItem.KmkId,
                                hojoId: 0,
                                summary: null,
                                hsId: 0,
                                isAllBu: true,
                                isAllHs: true);

                        // The new text already exists in department 0 and differs from the old one
                        // (new text trimmed at the end, compared by collation). The old
                        // department-0 row has just been deleted, and the rest are renumbered 1..n
                        // in list order. Example: 1, 2, 4 become 1, 2, 3.
                        int allBuRemNumber = 0;
                        remItemAllList.ForEach(
                            targetRemItem =>
                            {
                                targetRemItem.SummaryOrder = ++allBuRemNumber;
                            });

                        int resultRowsCount;
                        // The whole renumbered list is written back, including rows whose order
                        // did not change.
                        daBudget.BatchUpdateSummaryOrder(remItemAllList, false, out resultRowsCount);
                    }
                }

                // In every branch the department's own row is renamed last, and the row returned
                // by UpdateSummary becomes the result.
                result.Target = daBudget.UpdateSummary(beBudgetRemItem, out updatedRowsCount);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintError = null;

                // Only a clash on the summary text is mapped, to "009" with a rename message. A
                // clash on the order or any other constraint is rethrown.
                switch (ex.Constraint)
                {
                    case DbConstraints.UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_Summary:      //部門ごとの摘要行は単一
                        constraintError = new ConstraintUnique("009",
                            ErrorMessageConstraint.GetUniqueNameMessage3("摘要行", "変更"));
                        break;

                    default:
                        throw;
                }

                return methodContext.SetConstraintError(constraintError);
            }

            return result;
        }
        #endregion


        #region ExchangeOrder
        /// <summary>
        /// 指定した摘要行の表示順序を交換します。
        /// 上下移動の際は指定行と一行上、もしくは一行下の摘要の表示順序をそれぞれ一つ上、下に変更してください。
        /// </summary>
        /// <param name="beBudgetRemItem1">摘要行1(交換後の摘要行1)</param>
        /// <param name="beBudgetRemItem2">摘要行2</param>
        /// <returns>並び替え後の摘要行一覧</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_ExchangeOrder + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEBudgetRemItem>> ExchangeOrder(BEBudgetRemItem beBudgetRemItem1, BEBudgetRemItem beBudgetRemItem2)
        {
            // Swaps the display order of two summary rows that share budget type, department and
            // account. That match is enforced by ExceptionConstraintExchangeOrderCompare.
            BusinessEntityResult<List<BEBudgetRemItem>> result = new BusinessEntityResult<List<BEBudgetRemItem>>();
            BCBudgetMethodContext methodContext = new BCBudgetMethodContext(result);
            methodContext.Target = beBudgetRemItem1;
            methodContext.ExchangeOrderTarget1 = beBudgetRemItem1;
            methodContext.ExchangeOrderTarget2 = beBudgetRemItem2;
            methodContext.MethodCode = MethodCode_ExchangeOrder;
            methodContext.SetEntityName("摘要行");

            //チェック系制約の追加
            methodContext.Constraints.Add(new ExceptionConstraintExchangeOrderNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintExchangeOrderSpec());
            methodContext.Constraints.Add(new ExceptionConstraintLocked()
            {
                AllIdLocked = beBudgetRemItem1 != null && beBudgetRemItem1.BuId == 0,
            });
            // Runs after the not-null and spec checks, since it reads fields of both targets.
            methodContext.Constraints.Add(new ExceptionConstraintExchangeOrderCompare());
            methodContext.Constraints.Add(new ConstraintInvalidBudgetManagementRemItem());
            methodContext.Constraints.Add(new ConstraintBudgetRemItemMasterLock());
            methodContext.Constraints.Add(new ConstraintBudgetExistRefRem());

            // The existence check fills SourceRemItem1 and SourceRemItem2 with the stored rows
            // that the swap reads.
            result = (BusinessEntityResult<List<BEBudgetRemItem>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Each row takes the other's stored order, not the value the caller sent. Example:
            // stored orders 2 and 3 become 3 and 2.
            beBudgetRemItem1.SummaryOrder = methodContext.SourceRemItem2.SummaryOrder;
            beBudgetRemItem2.SummaryOrder = methodContext.SourceRemItem1.SummaryOrder;

            DABudget daBudget = DAFactory.Instance.CreateDABudget();

            // Both new orders are written by one data call.
            daBudget.UpdateRemOrderTwoSameTime(beBudgetRemItem1, beBudgetRemItem2);

            // Returns that department's summary rows re-read after the swap, so the caller sees
            // the new order.
            result.Target
                = daBudget.SelectRemItem(
                    budgetType: beBudgetRemItem1.BudgetType,
                    buId: beBudgetRemItem1.BuId,
                    kmkId: beBudgetRemItem1.KmkId,
                    hojoId: 0,
                    summary: null,
                    hsId: 0,
                    isAllBu: true,
                    isAllHs: false);

            return result;
        }

        #endregion
        #region BatchErase_Internal

        /// <summary>
        /// 指定した部門・科目・補助科目の予算データを一括削除します。
        /// </summary>
        /// <param name="buId">部門ID</param>
        /// <param name="kmkId">科目ID</param>
        /// <param name="hojoId">補助科目ID</param>
        /// <returns>AccBusinessResultクラスのインスタンス</returns>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_BatchErase_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        AccBusinessResult IBCBudgetInternal.BatchErase_Internal(int buId, int kmkId, int hojoId)
        {
            // Erases the budget rows of one department, account and sub-account with no context,
            // constraints or locks. It then removes summary rows reported by
            // SelectNotExistSameSummaryRemItem and renumbers the affected groups.
            AccBusinessResult result = new AccBusinessResult();

            DABudget daBudget = DAFactory.Instance.CreateDABudget();
            daBudget.Delete(buId, kmkId, hojoId, null, null, true, true);

            // 存在しない摘要行を削除します。
            List<BEBudgetRemItem> beErasedRemItems = daBudget.SelectNotExistSameSummaryRemItem();
            // The rows reported here are deleted before the renumbering reads, so the read below
            // no longer contains them.
            daBudget.BatchDeleteRemItem(beErasedRemItems);

            // 表示順序を更新する科目が存在する場合は更新処理を行います。
            List<BEBudgetRemItem> remItemList
                = daBudget.SelectRemItem(budgetType: null, buId: 0, kmkId: 0, hojoId: 0, summary: null, hsId: 0, isAllBu: true, isAllHs: true);
            // For each erased summary, the remaining rows of the same budget type and account are
            // renumbered 1..n in list order. Example: 1, 3, 4 become 1, 2, 3.
            List<BEBudgetRemItem> updateTargetList = new List<BEBudgetRemItem>();
            beErasedRemItems.ForEach(beErasedRemItem =>
            {
                List<BEBudgetRemItem> subRemItems
                    = remItemList.FindAll(target => target.BudgetType == beErasedRemItem.BudgetType && target.KmkId == beErasedRemItem.KmkId);

                int number = 0;
                subRemItems.ForEach(target => target.SummaryOrder = ++number);

                updateTargetList.AddRange(subRemItems);
            });

            // The batch update is skipped when no group needed renumbering.
            if (updateTargetList.Count > 0)
            {
                int remOrderResultRowsCount;
                daBudget.BatchUpdateSummaryOrder(updateTargetList, false, out remOrderResultRowsCount);
            }

            return result;
        }

        #endregion
        #region Initialize_Internal

        /// <summary>
        /// 予算データを初期化します。
        /// </summary>
        /// <param name="buId">部門ID</param>
        /// <param name="remDelete">摘要行の削除有無</param>
        /// <param name="budgetTypes">対象の予算区分</param>
        /// <returns>AccBusinessResultクラスのインスタンス</returns>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Initialize_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCBudgetInternal.Initialize_Internal(int buId, bool remDelete, List<BudgetType> budgetTypes)
        {
            // Clears a department's budgets for the given types while holding all locks. With
            // remDelete true, summary rows go as well and the remaining ones are renumbered;
            // otherwise ResetRemMoney is called for the department and types.
            AccBusinessResult result = new AccBusinessResult();
            BCBudgetMethodContext methodContext = new BCBudgetMethodContext(result);
            methodContext.MethodCode = MethodCode_Initialize_Internal;

            // The not-null check runs before the spec check, which reads Count and would throw on
            // a null list.
            methodContext.Constraints.Add(new ExceptionConstraintBudgetInitializeNotNull(budgetTypes));
            methodContext.Constraints.Add(new ExceptionConstraintBudgetInitializeSpec(budgetTypes));
            // All locks are begun here; Unlock at the end of the success path releases them.
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            result = (AccBusinessResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                // On failure, the user holding the lock is copied to the result so the caller can
                // report it.
                result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return result;
            }

            DABudget daBudget = DAFactory.Instance.CreateDABudget();
            daBudget.Delete(buId, 0, 0, null, budgetTypes, remDelete, true);

            // The renumbering below repeats BatchErase_Internal's clean-up: orders 1, 3, 4 in one
            // type and account become 1, 2, 3.
            if (remDelete == true)
            {
                // 存在しない摘要行を削除します。
                List<BEBudgetRemItem> beErasedRemItems = daBudget.SelectNotExistSameSummaryRemItem();
                daBudget.BatchDeleteRemItem(beErasedRemItems);

                // 表示順序を更新する科目が存在する場合は更新処理を行います。
                List<BEBudgetRemItem> remItemList
                    = daBudget.SelectRemItem(budgetType: null, buId: 0, kmkId: 0, hojoId: 0, summary: null, hsId: 0, isAllBu: true, isAllHs: true);
                List<BEBudgetRemItem> updateTargetList = new List<BEBudgetRemItem>();
                beErasedRemItems.ForEach(beErasedRemItem =>
                {
                    List<BEBudgetRemItem> subRemItems
                        = remItemList.FindAll(target => target.BudgetType == beErasedRemItem.BudgetType && target.KmkId == beErasedRemItem.KmkId);

                    int number = 0;
                    subRemItems.ForEach(target => target.SummaryOrder = ++number);

                    updateTargetList.AddRange(subRemItems);
                });

                if (updateTargetList.Count > 0)
                {
                    int remOrderResultRowsCount;
                    daBudget.BatchUpdateSummaryOrder(updateTargetList, false, out remOrderResultRowsCount);
                }
            }
            else
            {
                // The summary rows are kept; ResetRemMoney is called for the same department and
                // types instead.
                daBudget.ResetRemMoney(buId, budgetTypes);
            }

            methodContext.Unlock();
            return result;
        }

        #endregion

        #region EraseRem

        /// <summary>
        /// 摘要行を削除します。
        /// </summary>
        /// <param name="beBudgetRemItem">摘要行条件</param>
        /// <returns>摘要行削除結果</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_EraseRem + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEBudgetRemItem>> EraseRem(BEBudgetRemItem beBudgetRemItem)
        {
            // Deletes one summary text from a department and renumbers the department's remaining
            // summaries. If the isAllBu-false lookup with buId 0 then finds no row with that text,
            // the department-0 row with it is deleted too and department 0 is renumbered. The
            // result is the department's renumbered list.
            BusinessEntityResult<List<BEBudgetRemItem>> result = new BusinessEntityResult<List<BEBudgetRemItem>>();
            BCBudgetMethodContext methodContext = new BCBudgetMethodContext(result);
            methodContext.Target = beBudgetRemItem;
            methodContext.MethodCode = MethodCode_EraseRem;

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // AllIdLocked is set for department 0. The null-safe test defers a null argument to
            // the not-null constraint.
            methodContext.Constraints.Add(new ExceptionConstraintLocked()
            {
                AllIdLocked = beBudgetRemItem != null && beBudgetRemItem.BuId == 0,
            });
            methodContext.Constraints.Add(new ExceptionConstraintBudgetRemBu());
            methodContext.Constraints.Add(new ConstraintInvalidBudgetManagementRemItem());
            methodContext.Constraints.Add(new ConstraintBudgetRemItemMasterLock());
            methodContext.Constraints.Add(new ConstraintBudgetExistRefMaster());
            methodContext.Constraints.Add(new ConstraintBudgetExistRefRem());

            // 金額、および表示順序の更新を排他するため、現時点で行う必要がある
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Budget");

            // The sync lock is already held here, as the note above requires, so no other caller
            // can change amounts or orders between the checks and the deletes.
            result = (BusinessEntityResult<List<BEBudgetRemItem>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 全部門を表現する場合は 0 を指定し、0 で渡された場合は共通部門を取得
            if (beBudgetRemItem.BuId == 0)
            {
                // Department 0 is mapped to the common department's Id, and the caller's object is
                // changed in place before the delete.
                if (methodContext.RetrieveCommonBu() == false)
                {
                    return result;
                }

                beBudgetRemItem.BuId = methodContext.CommonBu.Id;
            }

            DABudget daBudget = DAFactory.Instance.CreateDABudget();

            // 摘要行を削除します。
            daBudget.Delete(beBudgetRemItem.BuId, beBudgetRemItem.KmkId, 0, beBudgetRemItem.Summary,
                new List<BudgetType>() { beBudgetRemItem.BudgetType }, false, false);

            //摘要行情報取得
            List<BEBudgetRemItem> beBudgetRemItemList
                = daBudget.SelectRemItem(budgetType: beBudgetRemItem.BudgetType, buId: beBudgetRemItem.BuId,
                    kmkId: beBudgetRemItem.KmkId, hojoId: 0, summary: null, hsId: 0, isAllBu: true, isAllHs: true);

            // Renumbers the department's remaining summaries 1..n, closing the gap left by the
            // deleted text. Example: 1, 2, 3 with 2 deleted leave 1, 3, which become 1, 2.
            int remOrderNumber = 0;
            beBudgetRemItemList.ForEach(
                targetRemItem =>
                {
                    targetRemItem.SummaryOrder = ++remOrderNumber;
                });

            List<BEBudgetRemItem> updateBudgetRemItemList = new List<BEBudgetRemItem>();

            updateBudgetRemItemList.AddRange(beBudgetRemItemList);

            //全部門に存在する重複していない摘要行を削除する
            if (daBudget.SelectRemItem(
                budgetType: beBudgetRemItem.BudgetType,
                buId: 0,
                kmkId: beBudgetRemItem.KmkId,
                hojoId: 0,
                summary: beBudgetRemItem.Summary,
                hsId: 0,
                isAllBu: false,
                isAllHs: true).Count == 0)
            {
                // Reached when the isAllBu-false lookup for department 0 finds no row with this
                // text. The department-0 row with the text is then removed as well.
                daBudget.DeleteBuNullRem(
                    beBudgetRemItem.KmkId,
                    0,
                    beBudgetRemItem.Summary,
                    new List<BudgetType>() { beBudgetRemItem.BudgetType });

                //摘要行情報取得
                List<BEBudgetRemItem> remItemAllList
                    = daBudget.SelectRemItem(
                        budgetType: beBudgetRemItem.BudgetType,
                        buId: 0,
                        kmkId: beBudgetRemItem.KmkId,
                        hojoId: 0,
                        summary: null,
                        hsId: 0,
                        isAllBu: true,
                        isAllHs: true);

                // Department 0's remaining summaries are renumbered 1..n in the same way.
                int allBuRemNumber = 0;
                remItemAllList.ForEach(
                    targetRemItem =>
                    {
                        targetRemItem.SummaryOrder = ++allBuRemNumber;
                    });

                updateBudgetRemItemList.AddRange(remItemAllList);
            }

            // Both renumbered lists go out in one batch update; it is skipped when both are empty.
            if (0 < updateBudgetRemItemList.Count)
            {
                int resultRowsCount;
                daBudget.BatchUpdateSummaryOrder(updateBudgetRemItemList, false, out resultRowsCount);
            }

            // Returns the department's list with the new orders, not the department-0 list.
            result.Target = beBudgetRemItemList;

            return result;
        }

        #endregion

        #region ContainsCRKmk_Internal

        /// <summary>
        /// 予算に貸方の科目が存在しているかどうかを判定します。
        /// </summary>
        /// <returns>判定結果</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_ContainsCRKmk_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessBoolResult ContainsCRKmk_Internal()
        {
            // No checks: reports whether ExistsCRKmkBudget finds budget data on a credit account.
            return new BusinessBoolResult()
            {
                BusinessValue = DAFactory.Instance.CreateDABudget().ExistsCRKmkBudget(),
            };
        }

        #endregion

        #region GetKmkTotal_Internal

        /// <summary>
        /// 科目毎の予算の集計を行った結果を取得します。
        /// </summary>
        /// <param name="budgetType">予算区分</param>
        /// <param name="startDate">集計開始日付</param>
        /// <param name="endDate">集計終了日付</param>
        /// <param name="buCondition">部門条件</param>
        /// <returns>科目毎の予算を集計した結果のディクショナリ</returns>
        [MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_GetKmkTotal_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        BusinessEntityResult<Dictionary<int, decimal>> IBCBudgetInternal.GetKmkTotal_Internal(BudgetType budgetType, IntDate startDate, IntDate endDate, BuCondition buCondition)
        {
            // Validates the arguments and returns per-account totals keyed by account Id for the
            // type, date range and department condition. When a check fails, the method returns
            // before querying.
            BusinessEntityResult<Dictionary<int, decimal>> result = new BusinessEntityResult<Dictionary<int, decimal>>();
            BCMethodContext context = new BCBudgetMethodContext();

            context.MethodCode = MethodCode_GetKmkTotal_Internal;

            // The not-null check on buCondition comes before ExceptionConstraintBuConditionSpec,
            // which reads its fields.
            context.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.BuCondition, buCondition));
            context.Constraints.Add(new ExceptionConstraintBudgetTypeSpec(budgetType));
            // A start date after the end date throws, e.g. start Y0500 and end Y0400. Equal dates
            // pass.
            context.Constraints.Add(new ExceptionConstraintRangeDateSpec(startDate, endDate));
            context.Constraints.Add(new ExceptionConstraintBuConditionSpec(buCondition));

            BusinessResult chkResult = context.CheckConstraints();
            if (chkResult.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Totals come directly from SelectKmkTotal for the validated arguments.
            result.Target = DAFactory.Instance.CreateDABudget().SelectKmkTotal(budgetType, startDate, endDate, buCondition);
            return result;
        }

        #endregion

        #region GetBudgetTable_Internal

        /// <summary>
        /// 予算データを取得します。
        /// </summary>
        /// <returns>予算のリストを格納した BusinessEntityResult クラスのインスタンス</returns>
        [MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_GetBudgetTable + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessEntityResult<List<BEBudgetCore>> IBCBudgetInternal.GetBudgetTable_Internal()
        {
            BusinessEntityResult<List<BEBudgetCore>> result = new BusinessEntityResult<List<BEBudgetCore>>();
            BCMethodContext methodContext = new BCBudgetMethodContext(result);
            methodContext.MethodCode = MethodCode_GetBudgetTable;
            // Passes true to the condition spec, unlike Find, which passes false.
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec(true));
            result = (BusinessEntityResult<List<BEBudgetCore>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Returns rows from SelectOmitDuplicateData as the data layer gives them.
            List<BEBudgetCore> list = DAFactory.Instance.CreateDABudget().SelectOmitDuplicateData();
            result.Target = list;

            return result;
        }

        #endregion

        #region BatchCreate

        /// <summary>
        /// 予算と摘要行を一括登録します。
        /// </summary>
        /// <param name="beComp">会社情報</param>
        /// <param name="beBudgetRemItemList">登録予定摘要行一覧</param>
        /// <param name="beBudgetList">登録予定予算一覧</param>
        /// <returns>BusinessResultクラスのインスタンス</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult BatchCreate(BEComp beComp, List<BEBudgetRemItem> beBudgetRemItemList, List<BEBudget> beBudgetList)
        {
            // Bulk-registers budgets and summary rows for a company. Each budget becomes per-month
            // rows, kept in a plain-row list or a summary-row list. Summary items no budget used
            // also get rows, and missing department-0 copies of department summaries are added.
            // Plain rows are inserted before summary rows.
            BusinessResult result = new BusinessResult();

            // Collation for matching budget summaries to summary items and for the list uniqueness
            // check.
            BPContext context = CallContextAccessor.GetBPContext();
            BusinessResult<DatabaseCollationType> collationTypeResult
                = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(context.DatabaseName);
            DatabaseCollationType collationType = collationTypeResult.BusinessValue;

            BCBudgetMethodContext methodContext = new BCBudgetMethodContext(result);
            methodContext.MethodCode = MethodCode_BatchCreate;
            methodContext.Comp = beComp;

            // The account dictionary is loaded once and shared with both collection contexts
            // below, and the budget loop also looks accounts up in it.
            if (methodContext.RetrieveKmkDictionary() == false)
            {
                return result;
            }

            if (methodContext.RetrieveXComp() == false)
            {
                return result;
            }

            // All three contexts are built around the same result, and that result is what every
            // early return below hands back.
            BCBudgetCollectionMethodContext bcMethodContext = new BCBudgetCollectionMethodContext(result);
            bcMethodContext.MethodCode = MethodCode_BatchCreate;
            bcMethodContext.Targets = beBudgetList;
            bcMethodContext.Comp = beComp;
            bcMethodContext.KmkDic = methodContext.KmkDic;

            BCBudgetRemItemCollectionMethodContext remItemMethodContext = new BCBudgetRemItemCollectionMethodContext(result);
            remItemMethodContext.MethodCode = MethodCode_BatchCreate;
            remItemMethodContext.SetEntityName("摘要行");
            remItemMethodContext.Targets = beBudgetRemItemList;
            remItemMethodContext.Comp = beComp;
            remItemMethodContext.KmkDic = methodContext.KmkDic;

            // 排他ユーザー登録用のロック
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Budget");

            // チェック系制約の追加
            bcMethodContext.CheckConstraint(new ExceptionConstraintCollectionNotNull<BEBudget>());
            // These two checks run on the summary context; their statuses are not tested at this
            // point.
            remItemMethodContext.CheckConstraint(new ExceptionConstraintCollectionNotNull<BEBudgetRemItem>());

            bcMethodContext.CheckConstraint(new ExceptionConstraintCollectionSpec<BEBudget>());
            remItemMethodContext.CheckConstraint(new ExceptionConstraintCollectionSpec<BEBudgetRemItem>());

            // Begins all locks before the collection checks; Unlock after both inserts releases
            // them.
            if (methodContext.CheckConstraint(new ConstraintBeginAllLocks()).Status == BusinessStatus.Error)
            {
                return result;
            }

            // ExceptionConstraintCollectionUniqueMonth throws on the first budget with a repeated
            // month, so no status test follows it.
            bcMethodContext.CheckConstraint(new ExceptionConstraintCollectionUniqueMonth());

            // Master-lock, unused-account and list-uniqueness checks each stop the method at their
            // first error.
            if (bcMethodContext.CheckConstraint(new ConstraintCollectionBudgetMasterLock()).Status == BusinessStatus.Error)
            {
                return result;
            }

            if (remItemMethodContext.CheckConstraint(new ConstraintCollectionBudgetRemItemMasterLock()).Status == BusinessStatus.Error)
            {
                return result;
            }

            if (bcMethodContext.CheckConstraint(new ConstraintCollectionBudgetUnusedKmk()).Status == BusinessStatus.Error)
            {
                return result;
            }

            if (remItemMethodContext.CheckConstraint(new ConstraintCollectionBudgetRemItemUnusedKmk()).Status == BusinessStatus.Error)
            {
                return result;
            }

            // Checks that the summary items in this call are unique among themselves and against
            // stored data, using the database collation.
            if (remItemMethodContext.CheckConstraint(new ConstraintBudgetUniqueRemList(null, beBudgetRemItemList, collationType)).Status == BusinessStatus.Error)
            {
                return result;
            }

            // The common department is needed below to replace department 0 on budgets without a
            // summary.
            if (methodContext.RetrieveCommonBu() == false)
            {
                return result;
            }

            // One month range list serves every CreateBaseCoreList call below, so all rows of this
            // call share the same months.
            List<BEMonthRange> monthRangeList = methodContext.XComp.MonthRanges;

            // 処理用データ
            List<BEBudgetCore> insertCoreList = new List<BEBudgetCore>();
            // Plain budget rows and summary rows are kept apart and inserted in two batches, each
            // with its own error messages.
            List<BEBudgetCore> insertCoreListRem = new List<BEBudgetCore>();

            // Starts with every summary item. Items used by a budget are removed, and those left
            // over still get rows after the budget loop.
            List<BEBudgetRemItem> notConvertedRemItemList = new List<BEBudgetRemItem>();
            notConvertedRemItemList.AddRange(beBudgetRemItemList);

            // Department-0 summary items seen so far, keyed by budget type and account. Used to
            // decide which department summaries need a department-0 copy and what order that copy
            // gets.
            Dictionary<BudgetKey, List<BEBudgetRemItem>> allBuRemItemDictionary
                = new Dictionary<BudgetKey, List<BEBudgetRemItem>>();

            // Department summary items, checked after both loops for a department-0 copy.
            List<BEBudgetRemItem> buRemItemList = new List<BEBudgetRemItem>();

            // Exists serves as a loop with early exit. The first budget that fails sets an error
            // and returns true, which ends processing, and the method returns the result carrying
            // that error.
            if (beBudgetList.Exists(beBudget =>
                {
                    BEKmk beKmk = null;
                    // An account missing from the dictionary fails with "007" and the
                    // not-exist-reference message.
                    if (methodContext.KmkDic.ContainsKey(beBudget.KmkId) == false)
                    {
                        methodContext.SetConstraintError("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "勘定科目"));
                        return true;
                    }
                    beKmk = methodContext.KmkDic[beBudget.KmkId];

                    // Fresh month rows for this budget, filled after the summary handling so that
                    // BuId reflects any department replacement.
                    List<BEBudgetCore> coreList = this.CreateBaseCoreList(monthRangeList);

                    int summaryOrder = 0;
                    if (string.IsNullOrEmpty(beBudget.Summary))
                    {
                        // A plain budget for department 0 is moved to the common department,
                        // changing the caller's object before its rows copy BuId.
                        if (beBudget.BuId == 0)
                        {
                            beBudget.BuId = methodContext.CommonBu.Id;
                        }

                        insertCoreList.AddRange(coreList);
                    }
                    else
                    {
                        // Finds the summary item with the same type, department, account and
                        // collated text. The budget's department is compared unmapped, so a
                        // department-0 summary budget matches a department-0 item.
                        BEBudgetRemItem remItem = beBudgetRemItemList.Find(target =>
                            {
                                return target.BudgetType == beBudget.BudgetType
                                && target.BuId == beBudget.BuId
                                && target.KmkId == beBudget.KmkId
                                && StringTool.Equals(target.Summary, beBudget.Summary, collationType);
                            });

                        // A summary budget with no matching item fails with "007".
                        if (remItem == null)
                        {
                            methodContext.SetConstraintError("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "摘要"));
                            return true;
                        }

                        // The budget's rows take the matched item's order, so a budget and its
                        // summary row share one SummaryOrder.
                        summaryOrder = remItem.SummaryOrder;

                        // List.Remove drops the first occurrence of this item, so it no longer
                        // gets a separate empty row.
                        notConvertedRemItemList.Remove(remItem);
                        insertCoreListRem.AddRange(coreList);

                        // Department-0 items are grouped by key; other departments' items are
                        // queued for the department-0 copy check.
                        if (remItem.BuId == 0)
                        {
                            BudgetKey budgetKey = new BudgetKey() { Type = remItem.BudgetType, KmkId = remItem.KmkId };

                            if (!allBuRemItemDictionary.ContainsKey(budgetKey))
                            {
                                allBuRemItemDictionary.Add(budgetKey, new List<BEBudgetRemItem>());
                            }

                            allBuRemItemDictionary[budgetKey].Add(remItem);
                        }
                        else
                        {
                            buRemItemList.Add(remItem);
                        }
                    }

                    coreList.ForEach(targetCore =>
                    {
                        targetCore.BudgetType = beBudget.BudgetType;
                        targetCore.BuId = beBudget.BuId;
                        targetCore.DistributionMode = beBudget.DistributionMode;
                        targetCore.KmkId = beBudget.KmkId;
                        targetCore.HojoId = beBudget.HojoId;
                        targetCore.HsId = beBudget.HsId;
                        targetCore.Summary = beBudget.Summary;
                        targetCore.SummaryOrder = summaryOrder;

                        // Department-0 summary rows get keys but no amounts: returning here skips
                        // the money, so both columns keep their defaults.
                        if (targetCore.BuId == 0 && !string.IsNullOrEmpty(targetCore.Summary))
                        {
                            return;
                        }

                        // Looks up the month by number. A month the budget does not supply keeps a
                        // zero amount.
                        BEBudgetMonthlyItem monthlyItem = beBudget.MonthlyItem.Find(target => target.Month == targetCore.Month.Month);

                        if (monthlyItem != null)
                        {
                            // The amount goes to the account's own column. Example: a Cr account
                            // with 800 gives CrMoney 800 and leaves DrMoney at its default.
                            switch (beKmk.DrCrMode)
                            {
                                case DrCrMode.Dr:
                                    targetCore.DrMoney = monthlyItem.Money;
                                    break;

                                case DrCrMode.Cr:
                                    targetCore.CrMoney = monthlyItem.Money;
                                    break;
                            }
                        }
                    });

                    return false;
                }))
            {
                return result;
            }

            // 予算に紐づいていない摘要行を処理
            if (notConvertedRemItemList.Exists(targetRemItem =>
                {
                    // Summary items no budget referred to still get one empty row per active month
                    // with their own order. This Exists never returns true, so it runs over every
                    // leftover item.
                    List<BEBudgetCore> coreList = this.CreateBaseCoreList(monthRangeList);

                    coreList.ForEach(targetCore =>
                    {
                        targetCore.BudgetType = targetRemItem.BudgetType;
                        targetCore.BuId = targetRemItem.BuId;
                        targetCore.KmkId = targetRemItem.KmkId;
                        targetCore.Summary = targetRemItem.Summary;
                        targetCore.SummaryOrder = targetRemItem.SummaryOrder;
                    });

                    insertCoreListRem.AddRange(coreList);

                    // Leftovers are sorted into the department-0 map or the department list in the
                    // same way as matched items.
                    if (targetRemItem.BuId == 0)
                    {
                        BudgetKey budgetKey = new BudgetKey() { Type = targetRemItem.BudgetType, KmkId = targetRemItem.KmkId };

                        if (!allBuRemItemDictionary.ContainsKey(budgetKey))
                        {
                            allBuRemItemDictionary.Add(budgetKey, new List<BEBudgetRemItem>());
                        }

                        allBuRemItemDictionary[budgetKey].Add(targetRemItem);
                    }
                    else
                    {
                        buRemItemList.Add(targetRemItem);
                    }

                    return false;
                }))
            {
                return result;
            }

            // Each department summary gets a department-0 copy unless department 0 already has
            // that text among the items in this call or earlier copies. Rows already stored are
            // not consulted here.
            buRemItemList.ForEach(buRemItem =>
            {
                BudgetKey budgetKey = new BudgetKey() { Type = buRemItem.BudgetType, KmkId = buRemItem.KmkId };

                if (!allBuRemItemDictionary.ContainsKey(budgetKey))
                {
                    allBuRemItemDictionary.Add(budgetKey, new List<BEBudgetRemItem>());
                }

                // The text comparison uses the database collation, so two texts the database
                // treats as equal yield one copy.
                if (allBuRemItemDictionary[budgetKey].Exists(
                    target => StringTool.Equals(target.Summary, buRemItem.Summary, collationType)))
                {
                    return;
                }

                // The copy goes after the highest known order for its key. Example: department-0
                // items at orders 1 and 2 and a new department text give 3, and a second new text
                // gives 4. With none known, the copy gets 1.
                int remOrder = 0;
                if (allBuRemItemDictionary[budgetKey].Count > 0)
                {
                    remOrder = allBuRemItemDictionary[budgetKey].Max(target => target.SummaryOrder);
                }

                // A clone is numbered and stored, so the caller's item keeps its own order.
                BEBudgetRemItem cloneRemItem = buRemItem.Clone();
                cloneRemItem.SummaryOrder = remOrder + 1;
                allBuRemItemDictionary[budgetKey].Add(cloneRemItem);

                // Department-0 copy rows carry keys and order only, with no amounts and no
                // distribution mode set.
                List<BEBudgetCore> coreList = CreateBaseCoreList(monthRangeList);

                coreList.ForEach(targetCore =>
                {
                    targetCore.BudgetType = cloneRemItem.BudgetType;
                    targetCore.BuId = 0;
                    targetCore.KmkId = cloneRemItem.KmkId;
                    targetCore.Summary = cloneRemItem.Summary;
                    targetCore.SummaryOrder = cloneRemItem.SummaryOrder;
                });

                insertCoreListRem.AddRange(coreList);
            });

            // 予算を登録
            try
            {
                // Plain budget rows are inserted first. A unique clash here reports the budget
                // message, and a missing reference reports "007" naming the master.
                int resultRowsCount = 0;
                DAFactory.Instance.CreateDABudget().BatchInsert(insertCoreList, out resultRowsCount);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_Summary:
                    case DbConstraints.UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_SummaryOrder:
                        constraintError = new ConstraintUnique("009",
                            ErrorMessageConstraint.GetUniqueIdMessage2(BCBudget.Info));
                        break;

                    default:
                        throw;
                }

                return methodContext.SetConstraintError(constraintError);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.FK_Budget_BuId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "部門"));
                        break;

                    case DbConstraints.FK_Budget_KmkId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "勘定科目"));
                        break;

                    case DbConstraints.FK_Budget_HojoId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "補助科目"));
                        break;

                    case DbConstraints.FK_Budget_HsId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "本社支社情報"));
                        break;

                    default:
                        throw;
                }

                return methodContext.SetConstraintError(constraintError);
            }

            // 摘要行を登録
            try
            {
                int resultRowsCount = 0;
                // Summary rows follow. A text clash reports a registration message, an order clash
                // the unique-id message, both with "009".
                DAFactory.Instance.CreateDABudget().BatchInsert(insertCoreListRem, out resultRowsCount);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_Summary:      //部門ごとの摘要行は単一
                        constraintError = new ConstraintUnique("009",
                            ErrorMessageConstraint.GetUniqueNameMessage3("摘要行", "登録"));
                        break;

                    case DbConstraints.UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_SummaryOrder:
                        constraintError = new ConstraintUnique("009",
                            ErrorMessageConstraint.GetUniqueIdMessage2(BCBudget.Info));
                        break;

                    default:
                        throw;
                }

                return methodContext.SetConstraintError(constraintError);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.FK_Budget_BuId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("摘要行", "部門"));
                        break;

                    case DbConstraints.FK_Budget_KmkId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("摘要行", "勘定科目"));
                        break;

                    case DbConstraints.FK_Budget_HojoId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("摘要行", "補助科目"));
                        break;

                    case DbConstraints.FK_Budget_HsId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("摘要行", "本社支社情報"));
                        break;

                    default:
                        throw;
                }

                return methodContext.SetConstraintError(constraintError);
            }
            // Releases the locks begun by ConstraintBeginAllLocks once both inserts have
            // succeeded.
            methodContext.Unlock();
            return result;
        }
        #endregion

        #region ClearHsID_Internal
        /// <summary>
        /// 指定本支社IDの本支社IDを一括でクリアします。
        /// </summary>
        /// <param name="hsID">クリア対象本支社ID</param>
        /// <returns>AccBusinessResultクラスのインスタンス</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_ClearHsID + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCBudgetInternal.ClearHsID_Internal(int hsID)
        {
            // Clears the given HsId from budget data while holding all locks and the "Budget" sync
            // lock.
            AccBusinessResult result = new AccBusinessResult();
            BCBudgetMethodContext methodContext = new BCBudgetMethodContext(result);

            methodContext.MethodCode = MethodCode_ClearHsID;

            // The all-locks constraint is only registered here and runs in CheckConstraints, after
            // the sync lock has been taken.
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Budget");
            
            result = (AccBusinessResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return result;
            }

            DABudget daBudget = DAFactory.Instance.CreateDABudget();
            // BatchClearHsID does the clearing in one data call; no rows are read back.
            daBudget.BatchClearHsID(hsID);
            
            // Releases the all-department locks on the success path.
            methodContext.Unlock();
            return result;
        }
        #endregion

        #region 予算への科目加工 

        /// <summary>
        /// 科目加工処理を行います。
        /// </summary>
        /// <param name="beCondition">条件</param>
        /// <param name="distributionMode">科目加工方法</param>
        /// <returns>BusinessResultクラスのインスタンス</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_UpdateDistribution + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult UpdateDistribution(BEAccCondition beCondition, DistributionMode distributionMode)
        {
            // Rebuilds one department's budget for one type by redistributing amounts. It reads
            // the grid through GetBudgetList with zero lines kept, applies the chosen distribution
            // mode to each account and sub-account, deletes the stored rows and inserts the
            // recomputed ones.
            BusinessResult result = new BusinessResult();
            BCBudgetMethodContext methodContext = new BCBudgetMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_UpdateDistribution;

            // The not-null check comes first; Validate_Budget is deferred in a lambda so it runs
            // only when the constraint is checked.
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_Budget(false)));
            // All ids are locked for department 0. The null-safe chain covers a null condition or
            // a null department condition.
            methodContext.Constraints.Add(new ExceptionConstraintLocked()
            {
                AllIdLocked = beCondition != null && beCondition.BuCondition != null && beCondition.BuCondition.BuId == 0,
            });
            methodContext.Constraints.Add(new ConstraintBudgetBuManageMode());
            methodContext.Constraints.Add(new ConstraintBudgetExistRefMaster());
            methodContext.Constraints.Add(new ConstraintUpdateDistributionMasterLock());

            // 金額行と摘要判定が主体のため、現時点でロックを取ります。
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Budget");

            // The sync lock is already held when the checks run, as the note above requires.
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            // XComp supplies the month ranges for the rows inserted below.
            if (methodContext.RetrieveXComp() == false)
            {
                return result;
            }

            //科目リストを取得し、科目ディクショナリを作成する
            BusinessEntityResult<List<BEKmk>> kmkResult
                = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition()
                {
                    Pattern = methodContext.Comp.DefaultKmkAttributePattern
                });

            // 集計時は部門別に処理するので、予算区分グループに属している場合も別に考慮する必要はない
            BEAccCondition beAccCondition = beCondition.Clone();
            // Is0Yen is set on a clone, so the caller's condition is unchanged. With it set,
            // GetBudgetList keeps every account line, even all-zero ones, and does not trim
            // summary or sub-account rows.
            beAccCondition.OtherCondition.Is0Yen = true;

            // The budget class of the type decides isOmit: Overview management passes true.
            // Target[0] requires at least one class to come back.
            BusinessEntityResult<List<BEBudgetClass>> budgetClassResult
                = BCFactory.Instance.CreateBCBudgetClass().Find(new BEBudgetClassCondition()
                {
                    BudgetType = beCondition.BudgetType,
                    BudgetTypeOperator = WhereQueryOperator.Or
                });

            if (budgetClassResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(budgetClassResult.ErrorCode.Substring(8), budgetClassResult.ErrorMessage);
                result.InnerResult = budgetClassResult;
                return result;
            }

            // forUpdate is false, so GetBudgetList begins no lock of its own.
            BusinessEntityWithLockResult<List<BEBudgetReport>> beReportListResult
                = this.GetBudgetList(beAccCondition, budgetClassResult.Target[0].BudgetManagement == BudgetManagement.Overview, false);

            if (beReportListResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(beReportListResult.ErrorCode.Substring(8), beReportListResult.ErrorMessage);
                result.InnerResult = beReportListResult;
                return result;
            }

            // GetBudgetList cleared Kmk on every line, so accounts are joined back just below.
            // CreateBudgetCoreListMonthsCount reads report.Kmk.DrCrMode.
            List<BEBudgetReport> beReportList = beReportListResult.Target;

            //注)科目テーブルにもう一度アクセスするのは、1万件に対して最大で0.1秒程度の時間
            // この段階で科目が取得できないということは集計時よりも前にメンテナンスされて存在しなくなったということ。集計したものを反映する。
            BEBudgetReportExtension.Join(beReportList, kmkResult.Target, new List<BEHojoSimple>());

            // In NotManage mode the data lives under the common department, so the delete and the
            // insert target that Id and not the requested one.
            int buId = beCondition.BuCondition.BuId;
            if (methodContext.Comp.BuManageMode == BuManageMode.NotManage)
            {
                if (methodContext.RetrieveCommonBu() == false)
                {
                    return result;
                }

                buId = methodContext.CommonBu.Id;
            }

            // The delete runs before the insert so the recomputed rows do not clash with the old
            // ones on the unique keys. The scope is this department and this budget type only.
            DABudget daBudget = DAFactory.Instance.CreateDABudget();
            daBudget.Delete(buId, 0, 0, string.Empty, new List<BudgetType>() { beCondition.BudgetType }, false, true);

            List<BEBudgetReport> updateList = new List<BEBudgetReport>();
            beReportList.ForEach(report =>
            {
                // Lines with KmkId 0 have no account row to write and are skipped.
                if (report.KmkId == 0)
                {
                    return;
                }

                // The new mode is set on the line before DistributionMoney recomputes its monthly
                // amounts from it.
                report.DistributionMode = distributionMode;
                BEBudgetReport.DistributionMoney(report);
                // The last entry of Hojo is removed, so it is neither redistributed nor inserted.
                if (report.Hojo.Count > 0)
                {
                    report.Hojo.RemoveAt(report.Hojo.Count - 1);
                }
                // Each remaining sub-account takes the same mode and is recomputed by
                // DistributionMoneyHojo.
                report.Hojo.ForEach(hojoMonthlyItem =>
                {
                    hojoMonthlyItem.DistributionMode = distributionMode;
                    BEBudgetReport.DistributionMoneyHojo(hojoMonthlyItem);
                });

                updateList.Add(report);
            });

            List<BEBudgetCore> insertCoreList = new List<BEBudgetCore>();
            // Each line yields one month set with HojoId 0 plus one set per remaining sub-account.
            // Example: an account with two sub-accounts and ten active months gives (1 + 2) * 10 =
            // 30 rows.
            updateList.ForEach(report =>
            {
                insertCoreList.AddRange(this.CreateBudgetCoreListMonthsCount(methodContext.XComp.MonthRanges, report, 0, buId, distributionMode, report.MonthlyItem));
                report.Hojo.ForEach(hojoMonthlyItem =>
                {
                    insertCoreList.AddRange(this.CreateBudgetCoreListMonthsCount(methodContext.XComp.MonthRanges, report, hojoMonthlyItem.HojoId, buId, distributionMode, hojoMonthlyItem.MonthlyItem));
                });
            });

            // All rows go in one batch. Unique clashes map to "009" and missing references to
            // "007"; other constraints are rethrown.
            try
            {
                int resultRowsCount = 0;
                daBudget.BatchInsert(insertCoreList, out resultRowsCount);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_Summary:
                    case DbConstraints.UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_SummaryOrder:
                        constraintError = new ConstraintUnique("009",
                            ErrorMessageConstraint.GetUniqueIdMessage2(BCBudget.Info));
                        break;

                    default:
                        throw;
                }

                return methodContext.SetConstraintError(constraintError);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.FK_Budget_BuId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "部門"));
                        break;

                    case DbConstraints.FK_Budget_KmkId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "勘定科目"));
                        break;

                    case DbConstraints.FK_Budget_HojoId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "補助科目"));
                        break;

                    case DbConstraints.FK_Budget_HsId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "本社支社情報"));
                        break;

                    default:
                        throw;
                }

                return methodContext.SetConstraintError(constraintError);
            }

            //index解放対策
            beReportList.ForEach(target =>
            {
                // Kmk is cleared again on every line once the rows have been built, as
                // GetBudgetList does before returning.
                target.Kmk = null;
            });

            return result;
        }

        /// <summary>
        /// 科目加工で計算した金額情報を含んだインサートセットを作成します。
        /// </summary>
        /// <param name="monthRanges">月度範囲のリスト</param>
        /// <param name="report">帳票</param>
        /// <param name="hojoId">補助科目ID</param>
        /// <param name="buId">部門ID</param>
        /// <param name="distributionMode">科目加工方法</param>
        /// <param name="monthlyItemList">月次項目のリスト</param>
        /// <returns>登録用の予算データのリスト</returns>
        private List<BEBudgetCore> CreateBudgetCoreListMonthsCount(List<BEMonthRange> monthRanges, BEBudgetReport report, int hojoId, int buId, DistributionMode distributionMode, List<BEBudgetMonthlyItem> monthlyItemList)
        {
            // Builds plain rows for one line or sub-account: empty summary, order 0, HsId 0, and
            // the given department and mode. report.Kmk must be set, since its DrCrMode picks the
            // column.
            List<BEBudgetCore> insertList = CreateBaseCoreList(monthRanges);

            insertList.ForEach(beBudgetCore =>
            {
                beBudgetCore.BudgetType = report.BudgetType;
                beBudgetCore.BuId = buId;
                beBudgetCore.DistributionMode = distributionMode;
                beBudgetCore.KmkId = report.KmkId;
                beBudgetCore.HojoId = hojoId;
                beBudgetCore.HsId = 0;
                beBudgetCore.Summary = string.Empty;
                beBudgetCore.SummaryOrder = 0;

                // A month with no matching monthly item keeps zero in both columns.
                BEBudgetMonthlyItem monthlyItem = monthlyItemList.Find(target => target.Month == beBudgetCore.Month.Month);
                
                if (monthlyItem != null)
                {
                    // Example: a Dr account with 1200 for month 4 gives DrMoney 1200 on the
                    // month-4 row. Other DrCrMode values write no amount.
                    switch (report.Kmk.DrCrMode)
                    {
                        case DrCrMode.Dr:
                            beBudgetCore.DrMoney = monthlyItem.Money;
                            break;
                            
                        case DrCrMode.Cr:
                            beBudgetCore.CrMoney = monthlyItem.Money;
                            break;
                    }
                }

            });

            return insertList;
        }
        #endregion

        #region 予算一括更新 用バリデーション処理

        #region ExceptionConstraintReflectRemBuListSpec
        /// <summary>
        /// 反映先部門IDリストのチェックを行います。
        /// </summary>
        private class ExceptionConstraintReflectRemBuListSpec : IBusinessConstraint
        {
            /// <summary>
            /// Validates ReflectRem's target department list. The check is skipped when the context
            /// is not a budget context.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCBudgetMethodContext bcMethodContext = methodContext as BCBudgetMethodContext;
                if (bcMethodContext == null)
                {
                    return;
                }

                string errorDetail = string.Empty;
                // An empty list fails first. Otherwise any id of 0 or less fails, e.g. [4, 0]
                // fails on the 0. The message adds this detail on its second line.
                if (bcMethodContext.ReflectRemTargetBuIdList.Count == 0)
                {
                    errorDetail = "反映先部門IDリストの要素は0件にできません。";
                }
                else if (bcMethodContext.ReflectRemTargetBuIdList.Exists(target => target <= 0))
                {
                    errorDetail = "反映先部門IDリストの要素に0以下を指定できません。";
                }

                // The detail is only set on failure, so an empty detail means the list passed.
                if (!string.IsNullOrEmpty(errorDetail))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("指定した反映先部門IDリストの内容に誤りがあります。");
                    sb.AppendLine();   // (TormetoBCExceptionでTrim()をするため、Append(Environment.NewLine)ではなくこれを採用)
                    sb.Append(errorDetail);
                    throw new TormetoBCException(sb.ToString());
                }
            }
        }
        #endregion

        #region ExceptionConstraintExchangeOrderCompare
        /// <summary>
        /// 科目・部門が一致しているかを判定します。
        /// </summary>
        private class ExceptionConstraintExchangeOrderCompare : IBusinessConstraint
        {
            /// <summary>
            /// Requires the two rows being swapped to share budget type, department and account;
            /// any difference throws before an order changes.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCBudgetMethodContext bcMethodContext = methodContext as BCBudgetMethodContext;
                if (bcMethodContext == null)
                {
                    return;
                }

                BEBudgetRemItem beRemItem1 = bcMethodContext.ExchangeOrderTarget1;
                BEBudgetRemItem beRemItem2 = bcMethodContext.ExchangeOrderTarget2;

                // Reads both targets directly, so it depends on the not-null constraint added
                // before it in ExchangeOrder.
                if (beRemItem1.BudgetType != beRemItem2.BudgetType
                    || beRemItem1.BuId != beRemItem2.BuId
                    || beRemItem2.KmkId != beRemItem1.KmkId)
                {
                    throw new TormetoBCException("予算区分、部門ID、科目IDの内容が異なるため、摘要行の順番を変更できません。");
                }
            }

        }
        #endregion

        #region ExceptionConstraintBudgetInitializeSpec
        /// <summary>
        /// 予算区分リストの値をチェックします。
        /// </summary>
        private class ExceptionConstraintBudgetInitializeSpec : IBusinessConstraint
        {
            /// <summary>
            /// The list handed to Initialize_Internal, kept so Check can inspect it later.
            /// </summary>
            private List<BudgetType> BudgetTypeList { get; set; }

            public ExceptionConstraintBudgetInitializeSpec(List<BudgetType> budgetTypes)
            {
                this.BudgetTypeList = budgetTypes;
            }

            /// <summary>
            /// Throws on an empty list. Otherwise it throws on the first type that
            /// EntityValidator.IsSafeEnum rejects. The message includes the context's exception
            /// error code.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                if (this.BudgetTypeList.Count == 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("指定した{0}の内容に誤りがあります。({1})",
                        "予算区分リスト", methodContext.ExceptionErrorCode);
                    sb.AppendLine();
                    sb.AppendLine();
                    sb.Append("予算区分リストの内容を0件にできません。");
                    throw new TormetoBCException(sb.ToString());
                }

                // Checks every entry, so one bad value among good ones still fails the whole call.
                this.BudgetTypeList.ForEach(type => 
                {
                    if (!EntityValidator.IsSafeEnum(type, typeof(BudgetType)))
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat("指定した{0}の内容に誤りがあります。({1})",
                            "予算区分リスト", methodContext.ExceptionErrorCode);
                        sb.AppendLine();
                        sb.AppendLine();
                        sb.Append("予算区分に設定可能な値ではありません。");
                        throw new TormetoBCException(sb.ToString());
                    }
                });
            }
        }
        #endregion

        #region ExceptionConstraintBudgetRemBu

        /// <summary>
        /// 摘要行登録・摘要行修正時に部門IDが指定されているか判定します。
        /// </summary>
        /// <remarks>
        /// 共通の部門削除時に挿入する摘要行は部門指定が可能です。
        /// 指定部門削除時は部門IDを0で挿入します。
        /// </remarks>
        private class ExceptionConstraintBudgetRemBu : IBusinessConstraint
        {
            /// <summary>
            /// Rejects a summary row for department 0. The check is skipped when the context or
            /// target is of another type.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCBudgetMethodContext bcMethodContext = methodContext as BCBudgetMethodContext;
                BEBudgetRemItem beBudgetRemItem = methodContext.Target as BEBudgetRemItem;
                if (bcMethodContext == null || beBudgetRemItem == null)
                {
                    return;
                }

                // Only 0 is rejected here; other ids are left to the reference checks.
                if (beBudgetRemItem.BuId == 0)
                {
                    throw new TormetoBCException("摘要行に部門IDを指定してください。");
                }
            }
        }
        #endregion

        #region ExceptionConstraintBudgetTypeSpec

        /// <summary>
        /// 予算区分の値をチェックします。
        /// </summary>
        private class ExceptionConstraintBudgetTypeSpec : IBusinessConstraint
        {
            private BudgetType BudgetType { get; set; }

            public ExceptionConstraintBudgetTypeSpec(BudgetType type)
            {
                this.BudgetType = type;
            }

            /// <summary>
            /// Throws, logged as a warning, when the budget type is not a value IsSafeEnum accepts.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                if (!EntityValidator.IsSafeEnum(this.BudgetType, typeof(BudgetType)))
                {
                    throw new TormetoBCException("指定した予算区分の内容に誤りがあります。" + Environment.NewLine +
                        "予算区分に設定可能な値ではありません。", EventLogEntryType.Warning);
                }
            }
        }
        #endregion

        #region ExceptionConstraintRangeDateSpec

        /// <summary>
        /// 集計開始日付と集計終了日付の指定に誤りがないかをチェックします。
        /// </summary>
        private class ExceptionConstraintRangeDateSpec : IBusinessConstraint
        {
            private IntDate StartDate { get; set; }
            private IntDate EndDate { get; set; }

            public ExceptionConstraintRangeDateSpec(IntDate startDate, IntDate endDate)
            {
                this.StartDate = startDate;
                this.EndDate = endDate;
            }

            /// <summary>
            /// Equal start and end dates pass. Only a start after the end throws, logged as a
            /// warning.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                if (this.StartDate > this.EndDate)
                {
                    throw new TormetoBCException("指定した集計日付の内容に誤りがあります。" +
                        Environment.NewLine + "集計終了日付を集計開始日付より前に指定できません。", EventLogEntryType.Warning);
                }
            }
        }
        #endregion

        #region ExceptionConstraintBuConditionSpec

        /// <summary>
        /// 検索の際に指定される部門条件が正常かどうかをチェックします。
        /// </summary>
        private class ExceptionConstraintBuConditionSpec : IBusinessConstraint
        {
            private BuCondition BuCondition { get; set; }

            public ExceptionConstraintBuConditionSpec(BuCondition buCondition)
            {
                this.BuCondition = buCondition;
            }

            /// <summary>
            /// Throws when the department id is negative, or when group mode is set without a
            /// group. An id of 0 passes.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                if (this.BuCondition.BuId < 0 || (this.BuCondition.IsGroup && this.BuCondition.BuGroup == null))
                {
                    throw new TormetoBCException("指定した部門の内容に誤りがあります。", EventLogEntryType.Warning);
                }
            }
        }
        #endregion

        #region ExceptionConstraintUniqueMonth

        /// <summary>
        /// 予算の月次項目が一意かどうかをチェックします。
        /// </summary>
        private class ExceptionConstraintUniqueMonth : IBusinessConstraint
        {
            /// <summary>
            /// Checks one budget's monthly items for a repeated month. A target that is not a
            /// BEBudget is skipped.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BEBudget target = methodContext.Target as BEBudget;
                if (target == null)
                {
                    return;
                }

                List<BEBudgetMonthlyItem> monthlyItemList = new List<BEBudgetMonthlyItem>();
                // Each month is compared with those already seen, e.g. months 4, 5, 4 fail on the
                // second 4.
                target.MonthlyItem.ForEach(monthlyItem =>
                {
                    if (monthlyItemList.Exists(
                        target2 => target2.Month == monthlyItem.Month))
                    {
                        throw new TormetoBCException("月次項目の月度が重複しています。", EventLogEntryType.Warning);
                    }

                    monthlyItemList.Add(monthlyItem);
                });
            }
        }
        #endregion

        #region ExceptionConstraintCollectionUniqueMonth

        /// <summary>
        /// 予算の月次項目が一意かどうかをチェックします。
        /// </summary>
        private class ExceptionConstraintCollectionUniqueMonth : IBusinessConstraint
        {
            /// <summary>
            /// The same repeated-month check, run for every budget in a collection context. A month
            /// may repeat across different budgets, only not within one budget.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCBudgetCollectionMethodContext bcMethodContext = methodContext as BCBudgetCollectionMethodContext;
                if (bcMethodContext == null)
                {
                    return;
                }

                bcMethodContext.Targets.ForEach(beBudget =>
                {
                    List<BEBudgetMonthlyItem> monthlyItemList = new List<BEBudgetMonthlyItem>();
                    beBudget.MonthlyItem.ForEach(monthlyItem =>
                    {
                        if (monthlyItemList.Exists(target => target.Month == monthlyItem.Month))
                        {
                            throw new TormetoBCException("月次項目の月度が重複しています。", EventLogEntryType.Warning);
                        }

                        monthlyItemList.Add(monthlyItem);
                    });
                });
            }

        }
        #endregion

        #region ConstraintInvalidBudgetManagement

        /// <summary>
        /// 処理対象の予算が予算管理方法に合っているか検証する
        /// </summary>
        private class ConstraintInvalidBudgetManagement : IBusinessConstraint
        {
            /// <summary>
            /// Fetches the budget class for the target's type and uses the first entry. Overview
            /// management rejects a sub-account row with "321", Precision rejects a summary row
            /// with "322", and any other mode passes.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCBudgetMethodContext context = methodContext as BCBudgetMethodContext;

                BEBudget beBudget = context.Target as BEBudget;

                //対象予算の予算管理方法チェック
                BusinessEntityResult<List<BEBudgetClass>> beResult = BCFactory.Instance.CreateBCBudgetClass().Find(new BEBudgetClassCondition()
                {
                    BudgetType = beBudget.BudgetType
                });

                // Target[0] requires the class lookup to return at least one entry.
                BudgetManagement budgetManagement = beResult.Target[0].BudgetManagement;

                switch (budgetManagement)
                {

                    case BudgetManagement.Overview:
                        if (beBudget.HojoId > 0)
                        {
                            context.SetConstraintError("321",
                                "摘要別予算に対して補助別予算行は操作できません。");
                        }
                        break;

                    case BudgetManagement.Precision:
                        if (!string.IsNullOrEmpty(beBudget.Summary))
                        {
                            context.SetConstraintError("322",
                                "補助別予算に対して摘要別予算行は操作できません。");
                        }
                        break;
                }
            }
        }
        #endregion

        #region ConstraintInvalidBudgetManagementRemItem

        /// <summary>
        /// 処理対象の摘要行が予算管理方法に合っているか検証する
        /// </summary>
        private class ConstraintInvalidBudgetManagementRemItem : IBusinessConstraint
        {
            /// <summary>
            /// For summary rows only Precision management matters: it rejects the row with "322".
            /// Every other mode passes.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCBudgetMethodContext context = methodContext as BCBudgetMethodContext;

                BEBudgetRemItem beRemItem = context.Target as BEBudgetRemItem;

                //対象摘要行の予算管理方法チェック
                BusinessEntityResult<List<BEBudgetClass>> beResult = BCFactory.Instance.CreateBCBudgetClass().Find(new BEBudgetClassCondition()
                {
                    BudgetType = beRemItem.BudgetType
                });

                BudgetManagement budgetManagement = beResult.Target[0].BudgetManagement;


                if (budgetManagement == BudgetManagement.Precision)
                {
                    context.SetConstraintError("322",
                        "補助別予算に対して摘要別予算行は操作できません。");
                }
            }
        }
        #endregion

        #region ConstraintBudgetUnusedKmk

        /// <summary>
        /// 処理対象の予算に対して勘定科目が使用しないで設定されているかどうかを判定します。
        /// </summary>
        private class ConstraintBudgetUnusedKmk : IBusinessConstraint
        {
            /// <summary>
            /// RetrieveKmk loads the target's account onto the context. When it fails, it leaves
            /// its own error and this check adds nothing.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCBudgetMethodContext context = methodContext as BCBudgetMethodContext;
                if (context == null)
                {
                    return;
                }

                if (context.RetrieveKmk() == false)
                {
                    return;
                }

                // An account marked not-in-use fails with "305". The message names the account's
                // code and name.
                if (!context.Kmk.UseMode)
                {
                    context.SetConstraintError("305",
                        string.Format("勘定科目 '{0} {1}' の使用区分は [使用しない] に設定されているため、予算データを登録できません。",
                            context.Kmk.Code, context.Kmk.Name));
                    return;
                }
            }
        }
        #endregion

        #region ConstraintCollectionBudgetUnusedKmk

        /// <summary>
        /// 処理対象の予算に対して勘定科目が使用しないで設定されているかどうかを判定します。
        /// </summary>
        private class ConstraintCollectionBudgetUnusedKmk : IBusinessConstraint
        {
            /// <summary>
            /// Checks each budget's account in turn. Target is set to the item and Kmk cleared so
            /// RetrieveKmk loads that item's account. The walk stops at the first failure.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCBudgetCollectionMethodContext bcContext = methodContext as BCBudgetCollectionMethodContext;
                if (bcContext == null)
                {
                    return;
                }

                // The original Target is saved here; it is restored, and Kmk cleared, after the
                // walk, so later constraints see the context as it was.
                IBusinessEntityBase idbupTarget = bcContext.Target;

                bcContext.Targets.Exists(target =>
                {
                    bcContext.Target = target;
                    bcContext.Kmk = null;

                    if (bcContext.RetrieveKmk() == false)
                    {
                        return true;
                    }

                    if (!bcContext.Kmk.UseMode)
                    {
                        bcContext.SetConstraintError("305",
                            string.Format("勘定科目 '{0} {1}' の使用区分は [使用しない] に設定されているため、予算データを登録できません。",
                                bcContext.Kmk.Code, bcContext.Kmk.Name));
                        return true;
                    }

                    return false;
                });

                bcContext.Target = idbupTarget;
                bcContext.Kmk = null;
            }
        }
        #endregion

        #region ConstraintCollectionBudgetRemItemUnusedKmk

        /// <summary>
        /// 処理対象の摘要行に対して勘定科目が使用しないで設定されているかどうかを判定します。
        /// </summary>
        private class ConstraintCollectionBudgetRemItemUnusedKmk : IBusinessConstraint
        {
            /// <summary>
            /// The same walk over summary items: each item's account is loaded and checked for use,
            /// the walk stops at the first "305", and Target and Kmk are restored afterwards.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCBudgetRemItemCollectionMethodContext bcContext = methodContext as BCBudgetRemItemCollectionMethodContext;
                if (bcContext == null)
                {
                    return;
                }

                IBusinessEntityBase idbupTarget = bcContext.Target;

                bcContext.Targets.Exists(target =>
                {
                    bcContext.Target = target;
                    bcContext.Kmk = null;

                    if (bcContext.RetrieveKmk() == false)
                    {
                        return true;
                    }

                    if (!bcContext.Kmk.UseMode)
                    {
                        bcContext.SetConstraintError("305",
                            string.Format("勘定科目 '{0} {1}' の使用区分は [使用しない] に設定されているため、予算データを登録できません。",
                                bcContext.Kmk.Code, bcContext.Kmk.Name));
                        return true;
                    }

                    return false;
                });

                bcContext.Target = idbupTarget;
                bcContext.Kmk = null;
            }
        }
        #endregion

        #region BudgetKey

        /// <summary>
        /// Key for the department-0 summary map in BatchCreate. Struct default equality compares
        /// both fields, so items with the same type and account share one list.
        /// </summary>
        private struct BudgetKey
        {
            public BudgetType Type;
            public int KmkId;
        }
        #endregion
        #endregion

        #region データベース制約の名称
        /// <summary>
        /// Constraint names compared with the Constraint property of the duplicate-key and
        /// reference exceptions in the catch blocks. A name that matches none of them leads to a
        /// rethrow.
        /// </summary>
        internal static class DbConstraints
        {
            public const string PK_Budget = "PK_Budget";
            public const string UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_Summary = "UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_Summary";
            public const string UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_SummaryOrder = "UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_SummaryOrder";
            public const string FK_Budget_BuId = "FK_Budget_BuId";
            public const string FK_Budget_KmkId = "FK_Budget_KmkId";
            public const string FK_Budget_HojoId = "FK_Budget_HojoId";
            public const string FK_Budget_HsId = "FK_Budget_HsId";
        }
        #endregion

        #region ReflectKmkMoney
        /// <summary>
        /// 科目毎の予算の算出結果を反映します。
        /// </summary>
        /// <param name="budgetType">予算区分</param>
        /// <param name="buId">部門ID</param>
        /// <param name="kmkId">科目ID</param>
        /// <returns>更新された予算情報</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_ReflectKmkMoney + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEBudget> ReflectKmkMoney(BudgetType budgetType, int buId, int kmkId)
        {
            // Validates, then lets the context recompute and write the account's amounts through
            // UpdateKmkMoney. For a positive account id, the returned budget is rebuilt from the
            // written rows.
            BusinessEntityResult<BEBudget> result = new BusinessEntityResult<BEBudget>();
            BCBudgetMethodContext methodContext = new BCBudgetMethodContext(result);

            methodContext.MethodCode = MethodCode_ReflectKmkMoney;
            // The department id is placed on the context as TargetId for the validation that
            // follows.
            methodContext.TargetId = buId;

            // XComp is loaded before validation; its month ranges shape the budget built by
            // CreateReflectedBudget.
            if (methodContext.RetrieveXComp() == false)
            {
                return result;
            }

            // Validation returns the context's typed result, which replaces the local one.
            result = methodContext.ValidateConstraint_ReflectKmkMoney(budgetType, buId, kmkId);
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            List<BEBudgetCore> reflectedBudgetCoreList = null;
            try
            {
                reflectedBudgetCoreList = methodContext.UpdateKmkMoney(budgetType, buId, kmkId);
                // Null or no reflected rows means nothing was written; the result is returned
                // without a Target.
                if (reflectedBudgetCoreList == null || reflectedBudgetCoreList.Count == 0)
                {
                    return result;
                }
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_Summary:
                    case DbConstraints.UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_SummaryOrder:
                        constraintError = new ConstraintUnique("009",
                            ErrorMessageConstraint.GetUniqueIdMessage2("摘要行"));
                        break;

                    default:
                        throw;
                }
                return (BusinessEntityResult<BEBudget>)methodContext.SetConstraintError(constraintError);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintError = null;

                // Only department and account references are mapped to "007" here; any other
                // reference constraint is rethrown.
                switch (ex.Constraint)
                {
                    case DbConstraints.FK_Budget_BuId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "部門"));
                        break;

                    case DbConstraints.FK_Budget_KmkId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "勘定科目"));
                        break;

                    default:
                        throw;
                }

                return (BusinessEntityResult<BEBudget>)methodContext.SetConstraintError(constraintError);
            }

            // With account id 0, no single budget is rebuilt and the result has no Target. The
            // context's Kmk supplies the direction.
            if (kmkId > 0)
            {
                result.Target = this.CreateReflectedBudget(budgetType, buId, kmkId, methodContext.Kmk.DrCrMode, methodContext.XComp, reflectedBudgetCoreList);
            }

            return result;
        }

        #endregion

        #region BatchReflectAllKmkMoney
        /// <summary>
        /// 科目毎の予算の算出結果を一括反映します。
        /// </summary>
        /// <param name="budgetType">予算区分</param>
        /// <param name="buIdList">部門IDリスト</param>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchReflectAllKmkMoney + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult BatchReflectAllKmkMoney(BudgetType budgetType, List<int> buIdList)
        {
            // Replaces calculated account budgets for all listed departments under the context's
            // lock name. It selects the computed rows, deletes the rows they replace, and inserts
            // them.
            BusinessResult result = new BusinessResult();
            BCBudgetMethodContext methodContext = new BCBudgetMethodContext(result);

            // The department list is kept on the context, where the validation reads it.
            methodContext.ReflectRemTargetBuIdList = buIdList;
            methodContext.MethodCode = MethodCode_BatchReflectAllKmkMoney;

            // The sync lock is taken before validation, so the checks and writes run under it.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock(methodContext.LockName);

            result = methodContext.ValidateConstraint_BatchReflectAllKmkMoney(budgetType);
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            try
            {
                // 予算区分の情報取得
                if (!methodContext.RetrieveBudgetClass(budgetType))
                {
                    return result;
                }

                DABudget daBudget = DAFactory.Instance.CreateDABudget();

                // 科目への加工がされていない場合は金額算出が必須のため、処理不要とする
                List<BEBudgetCore> reflectedBudgetCoreList
                        = daBudget.BatchSelectCalculatedKmkBudget(budgetType, buIdList, methodContext.BudgetClass.BudgetManagement);
                // No computed rows means there is nothing to reflect; the method returns before
                // deleting anything.
                if (reflectedBudgetCoreList.Count == 0)
                {
                    return result;
                }

                // The delete comes before the insert so the new rows do not clash with the old
                // ones on the unique keys.
                daBudget.BatchDeleteReflectingKmkBudget(budgetType, reflectedBudgetCoreList, methodContext.BudgetClass.BudgetManagement);

                int insertedRowsCount = 0;
                daBudget.BatchInsert(reflectedBudgetCoreList, out insertedRowsCount);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_Summary:
                    case DbConstraints.UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_SummaryOrder:
                        constraintError = new ConstraintUnique("009",
                            ErrorMessageConstraint.GetUniqueIdMessage2(BCBudget.Info));
                        break;

                    default:
                        throw;
                }
                return methodContext.SetConstraintError(constraintError);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.FK_Budget_BuId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "部門"));
                        break;

                    case DbConstraints.FK_Budget_KmkId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "勘定科目"));
                        break;

                    case DbConstraints.FK_Budget_HojoId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "補助科目"));
                        break;

                    case DbConstraints.FK_Budget_HsId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "本社支社情報"));
                        break;

                    default:
                        throw;
                }
                return methodContext.SetConstraintError(constraintError);
            }
            return result;
        }

        /// <summary>
        /// 科目毎の予算の算出結果を反映した予算情報を生成します。
        /// </summary>
        /// <param name="budgetType">予算区分</param>
        /// <param name="buId">部門ID</param>
        /// <param name="kmkId">科目ID</param>
        /// <param name="drCrMode">DrCr区分</param>
        /// <param name="beXComp">帳票拡張情報</param>
        /// <param name="reflectedBudgetCoreList">反映した予算情報</param>
        /// <returns>予算情報</returns>
        private BEBudget CreateReflectedBudget(BudgetType budgetType, int buId, int kmkId, DrCrMode drCrMode, BEXComp beXComp, List<BEBudgetCore> reflectedBudgetCoreList)
        {
            // DistributionMode and UpdateTime come from the first reflected row, so the list must
            // be non-empty. ReflectKmkMoney returns earlier when it is empty.
            BEBudget result = new BEBudget()
            {
                BudgetType = budgetType,
                DistributionMode = reflectedBudgetCoreList[0].DistributionMode,
                BuId = buId,
                KmkId = kmkId,
                DrCrMode = drCrMode,
                MonthlyItem = CreateMonthlyItems(beXComp.MonthRanges),
                UpdateTime = reflectedBudgetCoreList[0].UpdateTime,
            };

            // Each active month takes the net of the first row with the same month number.
            // Example: a Cr account with DrMoney 0 and CrMoney 800 shows 800. A month with no row
            // keeps its default.
            result.MonthlyItem.ForEach(monthlyItem =>
            {
                BEBudgetCore reflectedBudgetCore = reflectedBudgetCoreList.Find(
                    budgetCore => budgetCore.Month.Month == monthlyItem.Month);

                if (reflectedBudgetCore == null)
                {
                    return;
                }

                switch (drCrMode)
                {
                    case DrCrMode.Dr:
                        monthlyItem.Money = reflectedBudgetCore.DrMoney - reflectedBudgetCore.CrMoney;
                        break;
                    case DrCrMode.Cr:
                        monthlyItem.Money = reflectedBudgetCore.CrMoney - reflectedBudgetCore.DrMoney;
                        break;
                }
            });

            return result;
        }
        #endregion

        #region BatchModify

        /// <summary>
        /// 予算の追加・更新を一括で行います。
        /// </summary>
        /// <param name="beBudgetList">予算</param>
        /// <param name="continueInError">エラーが発生しても後続処理を続けて行う場合は、true を設定します。</param>
        /// <returns>更新結果</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchModify + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BEBudgetForReceiveResultList BatchModifyForReceive(List<BEBudgetForRecieve> beBudgetList, bool continueInError)
        {
            // Each received item is processed through ModifyCoreWrapper on a new BCBudget instance
            // rather than this one.
            BCBudget budget = new BCBudget();
            BusinessEntityResult<BEBudgetForRecieve> result = null;
            BEBudgetForReceiveResultList resultList = new BEBudgetForReceiveResultList();

            // This context is used only to load XComp, which every item then shares.
            BCBudgetMethodContext methodContext = new BCBudgetMethodContext(resultList);
            methodContext.MethodCode = MethodCode_BatchModify;

            // 補助科目用の部門マスタチェック時に必要なので、ここで取得
            if (methodContext.RetrieveXComp() == false)
            {
                // An XComp failure is copied onto the result list, and no item is processed.
                resultList.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
                return resultList;
            }

            // 摘要行リスト取得(筋としては摘要行の中に部門IDがあり、予算の中に部門IDがあるので...)
            List<BEBudgetRemItem> remItemList = null;
            // Collation and the summary list are read only when some item has a summary row.
            // Otherwise both stay null, and the code that uses them only runs for items with a
            // summary row.
            DatabaseCollationType? collationType = null;
            if(beBudgetList.Exists(target => target.RemItem != null))
            {
                var context = CallContextAccessor.GetBPContext();
                var collationTypeResult
                    = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(context.DatabaseName);
                collationType = collationTypeResult.BusinessValue;

                // Loads the stored summary rows with no type, department or account filter; this
                // one list serves every item's lookup.
                remItemList = DAFactory.Instance.CreateDABudget().SelectRemItem(
                    budgetType: null, buId: 0, kmkId: 0, hojoId: 0, summary: null, hsId: 0, isAllBu: false, isAllHs: false);
            }

            // Exists serves as the item loop. A failed item is recorded; returning true stops the
            // loop unless continueInError is set. Successful items are recorded too, so the list
            // has one entry per processed item.
            beBudgetList.Exists(beBudget =>
                {
                    result = budget.ModifyCoreWrapper(beBudget, remItemList, methodContext.XComp, collationType);

                    if (result.Status == BusinessStatus.Error)
                    {
                        result.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                        result.InnerResult = result;
                        result.Target = beBudget;
                        resultList.Target.Add(result);

                        return continueInError ? false : true;
                    }

                    if (beBudget.RemItem != null)
                    {
                        // データベースロックは取得していないが現状追加のみのため、ロック時点で矛盾しないと判事
                        BEBudgetRemItem remItem = beBudget.RemItem;
                        // A summary the list does not yet hold is appended, so a later item with
                        // the same type, account, department and collated text reuses it instead
                        // of adding it again.
                        if (!remItemList.Exists(target
                            => target.BudgetType == remItem.BudgetType
                                && target.KmkId == remItem.KmkId
                                && target.BuId == remItem.BuId
                                && StringTool.Equals(target.Summary, remItem.Summary, collationType.Value)))
                        {
                            if (remItemList == null)
                            {
                                remItemList = new List<BEBudgetRemItem>();
                            }

                            remItemList.Add(remItem);
                        }
                    }

                    resultList.Target.Add(result);

                    return false;
                });
            return resultList;
        }

        /// <summary>
        /// 受信した予算と摘要行を登録します。
        /// </summary>
        /// <param name="beBudget">予算と摘要行</param>
        /// <param name="registeredRemItemList">登録済みの摘要行情報</param>
        /// <param name="beXComp">帳票拡張情報</param>
        /// <param name="collationType">データベースの照合順序</param>
        /// <returns>登録結果</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchModify + ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        private BusinessEntityResult<BEBudgetForRecieve> ModifyCoreWrapper(BEBudgetForRecieve beBudget, List<BEBudgetRemItem> registeredRemItemList,
            BEXComp beXComp, DatabaseCollationType? collationType)
        {
            // Registers an item's summary row, if any, and then its budget, each with its own
            // result. A failure in either returns at once, with the submitted part placed in
            // Target and the inner result nested.
            BusinessEntityResult<BEBudgetForRecieve> result = new BusinessEntityResult<BEBudgetForRecieve>();
            result.Target = new BEBudgetForRecieve();


            // 摘要行登録
            if (beBudget.RemItem != null)
            {
                // collationType has a value here because the caller sets it whenever any item
                // carries a summary row.
                BusinessEntityResult<BEBudgetRemItem> remItemResult = this.AddRemItem(beBudget.RemItem, registeredRemItemList, collationType.Value, beXComp.Comp);
                if (remItemResult.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(remItemResult.ErrorCode, remItemResult.ErrorMessage);
                    result.InnerResult = remItemResult;
                    result.Target.RemItem = beBudget.RemItem;
                    return result;
                }

                // Target gets the registered summary, which is either the stored match or the
                // newly added row.
                result.Target.RemItem = remItemResult.Target;
            }

            // 予算登録
            BusinessEntityResult<BEBudget> modifyResult = this.ModifyCore(beBudget.Budget, 0, beXComp, null, null, true, false);
            if (modifyResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(modifyResult.ErrorCode, modifyResult.ErrorMessage);
                result.InnerResult = modifyResult;
                result.Target.Budget = beBudget.Budget;
                return result;
            }

            result.Target.Budget = modifyResult.Target;

            return result;
        }

        /// <summary>
        /// 予算用データ取り扱いの摘要行情報Addメソッドです。
        /// </summary>
        /// <param name="remItem">摘要行</param>
        /// <param name="registeredRemItemList">登録済みの摘要行情報</param>
        /// <param name="collationType">データベースの照合順序</param>
        /// <param name="beComp">会社情報</param>
        /// <returns>登録済みまたは追加した摘要行</returns>
        /// <remarks>予算に摘要行を登録するのは帳票くらいしかなく、Addメソッド内部で帳票関連のバリデーションチェック
        /// 実施しているため、画面要求に合わせた摘要行仕様を組み込むのは難しいので、この対応としました。</remarks>
        private BusinessEntityResult<BEBudgetRemItem> AddRemItem(BEBudgetRemItem remItem, List<BEBudgetRemItem> registeredRemItemList, DatabaseCollationType collationType, BEComp beComp)
        {
            // Returns a stored summary with the same type, department, account and collated text.
            // Only when there is none is a new one registered.
            BusinessEntityResult<BEBudgetRemItem> searchResult
                = new BusinessEntityResult<BEBudgetRemItem>() { Target = null };

            // Where is lazy; FirstOrDefault, Count and Max below each enumerate the filtered
            // sequence again over the caller's list.
            IEnumerable<BEBudgetRemItem> targetRemItemList
                = registeredRemItemList.Where(taget => taget.BudgetType == remItem.BudgetType
                    && taget.BuId == remItem.BuId && taget.KmkId == remItem.KmkId);

            searchResult.Target = targetRemItemList.FirstOrDefault(
                taget => StringTool.Equals(taget.Summary, remItem.Summary, collationType));
                    

            if (searchResult.Target == null)
            {
                // The new summary is placed after the highest order in its group before
                // registration.
                AdjustRemItem(remItem, targetRemItemList);

                // Calls AddRemCore with order adjustment and department-0 auto-add on, but without
                // the full constraint set. The unused-account and uniqueness checks still run.
                BusinessEntityResult<List<BEBudgetRemItem>> addResult
                    = this.AddRemCore(remItem, registeredRemItemList, null, beComp, collationType, true, true, false);

                if (addResult.Status == BusinessStatus.Error)
                {
                    searchResult.SetErrorInfo(addResult.ErrorCode, addResult.ErrorMessage);
                    return searchResult;
                }

                // AddRemCore returns the department's summaries with the new one included. The new
                // item in that list is the instance passed in, with its final order set.
                searchResult.Target = remItem;
            }

            return searchResult;
        }

        /// <summary>
        /// 登録済みの摘要行の後ろに来るよう、摘要行の表示順序を調整します。
        /// </summary>
        /// <param name="remItem">摘要行</param>
        /// <param name="registeredRemItems">登録済みの摘要行</param>
        private void AdjustRemItem(BEBudgetRemItem remItem, IEnumerable<BEBudgetRemItem> registeredRemItems)
        {
            // Example: existing orders 1, 2, 5 in the group give the new item 6. An empty group
            // gives 1.
            if (registeredRemItems.Count() > 0)
            {
                remItem.SummaryOrder = registeredRemItems.Max(target => target.SummaryOrder) + 1;
                return;
            }

            remItem.SummaryOrder = 1;
        }
        #endregion

        #region BudgetRemItemAddCore


        /// <summary>
        /// 摘要項目情報を追加する
        /// </summary>
        /// <param name="beBudgetRemItem">摘要行</param>
        /// <param name="registeredBERemItemList">登録済みの摘要行情報</param>
        /// <param name="beKmk">勘定科目</param>
        /// <param name="beComp">会社情報</param>
        /// <param name="collationType">データベースの照合順序</param>
        /// <param name="updateCheck">表示順序の調整を行う場合は true</param>
        /// <param name="autoAddAllBuRecord">全部門の摘要行を自動追加する場合は true</param>
        /// <param name="allContaintsCheck">全ての制約をチェックする場合は true</param>
        /// <returns>登録済みの摘要行一覧</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_AddRem + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        private BusinessEntityResult<List<BEBudgetRemItem>> AddRemCore(BEBudgetRemItem beBudgetRemItem, List<BEBudgetRemItem> registeredBERemItemList,
            BEKmk beKmk, BEComp beComp, DatabaseCollationType collationType, bool updateCheck, bool autoAddAllBuRecord, bool allContaintsCheck)
        {
            // Inserts one summary row per active month for a department. It can shift existing
            // rows down to make room and add a department-0 row with the same text. It returns the
            // department's rows with the new one placed at its order.
            BusinessEntityResult<List<BEBudgetRemItem>> result = new BusinessEntityResult<List<BEBudgetRemItem>>();
            BCBudgetMethodContext methodContext = new BCBudgetMethodContext(result);
            methodContext.Target = beBudgetRemItem;
            methodContext.MethodCode = MethodCode_AddRem;

            // A preloaded account and company let the context skip those lookups. AddRem passes
            // null, and AddRemItem passes only the company.
            methodContext.Kmk = beKmk;
            methodContext.Comp = beComp;

            methodContext.SetEntityName("摘要行");


            // With allContaintsCheck false, the not-null, spec, lock, department, management and
            // master-lock checks are left out. The unused-account and uniqueness checks below run
            // either way.
            if (allContaintsCheck)
            {
                //チェック系制約の追加
                methodContext.Constraints.Add(new ExceptionConstraintNotNull());
                methodContext.Constraints.Add(new ExceptionConstraintSpec());
                methodContext.Constraints.Add(new ExceptionConstraintLocked()
                {
                    AllIdLocked = beBudgetRemItem != null && beBudgetRemItem.BuId == 0,
                });
                methodContext.Constraints.Add(new ExceptionConstraintBudgetRemBu());
                methodContext.Constraints.Add(new ConstraintInvalidBudgetManagementRemItem());
                methodContext.Constraints.Add(new ConstraintBudgetRemItemMasterLock());
            }

            methodContext.Constraints.Add(new ConstraintBudgetUnusedKmk());
            // Uniqueness is checked against registeredBERemItemList when one is given, and with
            // the given collation.
            methodContext.Constraints.Add(new ConstraintBudgetUniqueRem(registeredBERemItemList, collationType, false));

            // XComp is loaded before the checks; its month ranges shape both insert sets.
            if (methodContext.RetrieveXComp() == false)
            {
                return result;
            }

            result = (BusinessEntityResult<List<BEBudgetRemItem>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            DABudget daBudget = DAFactory.Instance.CreateDABudget();

            // 表示順序の調整が必要なら行う(対象部門のみ)
            List<BEBudgetRemItem> targetBuRemItemList = new List<BEBudgetRemItem>();
            // With adjustment on, every stored row at or after the requested order moves down one.
            // Example: stored 1, 2, 3 and a new row at 2 become 1, 3, 4, and the new row takes 2.
            if (updateCheck)
            {
                targetBuRemItemList = daBudget.SelectRemItem(
                    budgetType: beBudgetRemItem.BudgetType,
                    buId: beBudgetRemItem.BuId,
                    kmkId: beBudgetRemItem.KmkId,
                    hojoId: 0,
                    summary: null,
                    hsId: 0,
                    isAllBu: true,
                    isAllHs: true);

                List<BEBudgetRemItem> updateTargetList = new List<BEBudgetRemItem>();

                // 対象部門が一行目以外に行を挿入する場合は表示順序を変更する必要があるのでリストに格納します。
                // ※ 一行目以外に挿入すると、二行目以下の表示順序が一行分ずれるので、ずれた分の表示順序を変更する必要がある。

                targetBuRemItemList.ForEach(targetRemItem =>
                {
                    if (targetRemItem.SummaryOrder >= beBudgetRemItem.SummaryOrder)
                    {
                        targetRemItem.SummaryOrder++;
                        updateTargetList.Add(targetRemItem);
                    }
                });

                if (updateTargetList.Count > 0)
                {
                    int remOrderResultRowsCount;
                    // The whole department list is written, including rows whose order did not
                    // change.
                    daBudget.BatchUpdateSummaryOrder(targetBuRemItemList, true, out remOrderResultRowsCount);
                }
                else
                {
                    // When no row moved, the requested order lies past the end, and the new row
                    // goes right after the last. Example: stored 1, 2 and a request for 7 give 3.
                    beBudgetRemItem.SummaryOrder = targetBuRemItemList.Count + 1;
                }
            }

            // 新規にデータを追加した後の状態で返却するので、ここでデータを加工しておきます。
            List<BEBudgetCore> insertCoreList = CreateBaseCoreList(methodContext.XComp.MonthRanges);

            // Summary rows are inserted with keys, order and PreviousRatio mode only; no amount is
            // set.
            insertCoreList.ForEach(
                beBudgetCore =>
                {
                    beBudgetCore.BudgetType = beBudgetRemItem.BudgetType;
                    beBudgetCore.BuId = beBudgetRemItem.BuId;
                    beBudgetCore.DistributionMode = DistributionMode.PreviousRatio;
                    beBudgetCore.KmkId = beBudgetRemItem.KmkId;
                    beBudgetCore.Summary = beBudgetRemItem.Summary;
                    beBudgetCore.SummaryOrder = beBudgetRemItem.SummaryOrder;
                }
                );

            // 全部門の摘要行がない場合は追加する
            if (autoAddAllBuRecord &&
                daBudget.SelectRemItem(
                    budgetType: beBudgetRemItem.BudgetType,
                    buId: 0,
                    kmkId: beBudgetRemItem.KmkId,
                    hojoId: 0,
                    summary: beBudgetRemItem.Summary,
                    hsId: 0,
                    isAllBu: true,
                    isAllHs: true).Count == 0)
            {
                //摘要行情報取得
                List<BEBudgetRemItem> remItemAllList
                    = daBudget.SelectRemItem(
                        budgetType: beBudgetRemItem.BudgetType,
                        buId: 0,
                        kmkId: beBudgetRemItem.KmkId,
                        hojoId: 0,
                        summary: null,
                        hsId: 0,
                        isAllBu: true,
                        isAllHs: true);

                // When department 0 has no row with this text, its copy goes after department 0's
                // highest order (max 4 gives 5), or gets 1 when there are none.
                int maxSummaryOrder = 0;
                if (remItemAllList.Count > 0)
                {
                    maxSummaryOrder = remItemAllList.Max(target => target.SummaryOrder);
                }

                //全部門の摘要行がない場合は全部門の摘要行情報を登録
                List<BEBudgetCore> insertBudgetCoreList = CreateBaseCoreList(methodContext.XComp.MonthRanges);

                insertBudgetCoreList.ForEach(
                    beBudgetCore =>
                        {
                            beBudgetCore.BudgetType = beBudgetRemItem.BudgetType;
                            beBudgetCore.BuId = 0;
                            beBudgetCore.DistributionMode = DistributionMode.PreviousRatio;
                            beBudgetCore.KmkId = beBudgetRemItem.KmkId;
                            beBudgetCore.Summary = beBudgetRemItem.Summary;
                            // The department-0 rows join the same batch as the department rows, so
                            // both are inserted together or neither is.
                            beBudgetCore.SummaryOrder = maxSummaryOrder + 1;
                        });

                insertCoreList.AddRange(insertBudgetCoreList);
            }

            try
            {
                // Only a clash on the summary text maps to "009", with an add message. An order
                // clash is rethrown.
                int resultRowsCount = 0;
                daBudget.BatchInsert(insertCoreList, out resultRowsCount);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_Summary:      //部門ごとの摘要行は単一
                        constraintError = new ConstraintUnique("009",
                            ErrorMessageConstraint.GetUniqueNameMessage3("摘要行", "追加"));
                        break;

                    default:
                        throw;
                }
                return (BusinessEntityResult<List<BEBudgetRemItem>>)methodContext.SetConstraintError(constraintError);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.FK_Budget_BuId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("摘要行", "部門"));
                        break;

                    case DbConstraints.FK_Budget_KmkId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("摘要行", "勘定科目"));
                        break;

                    case DbConstraints.FK_Budget_HojoId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("摘要行", "補助科目"));
                        break;

                    case DbConstraints.FK_Budget_HsId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("摘要行", "本社支社情報"));
                        break;

                    default:
                        throw;
                }

                return (BusinessEntityResult<List<BEBudgetRemItem>>)methodContext.SetConstraintError(constraintError);
            }

            // 登録済みリスト操作
            if (updateCheck)
            {
                // With adjustment on, the new row is inserted at index order − 1, so the returned
                // list stays in order. Example: order 2 goes to index 1. The order must lie
                // between 1 and the list count + 1.
                targetBuRemItemList.Insert(beBudgetRemItem.SummaryOrder - 1, beBudgetRemItem);
            }
            else
            {
                // Without adjustment, the new row is appended as is.
                targetBuRemItemList.Add(beBudgetRemItem);
            }

            result.Target = targetBuRemItemList;

            return result;
        }
        #endregion

        #region ModifyCore

        /// <summary>
        /// 予算の登録データの作成を行います。
        /// </summary>
        /// <param name="beBudget">予算</param>
        /// <param name="targetRemOrder">摘要順</param>
        /// <param name="beXComp">帳票拡張情報</param>
        /// <param name="beBu">部門</param>
        /// <param name="beKmk">勘定科目</param>
        /// <param name="updateCheck">登録済みデータを確認する場合は true</param>
        /// <param name="allContaintsCheck">全ての制約をチェックする場合は true</param>
        /// <returns>更新結果</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        private BusinessEntityResult<BEBudget> ModifyCore(BEBudget beBudget, int targetRemOrder, BEXComp beXComp, BEBu beBu, BEKmk beKmk, bool updateCheck, bool allContaintsCheck)
        {
            // Writes one budget line for all active months. If the stored rows match the month set
            // it updates them in place; otherwise it deletes the line's rows and inserts new ones.
            // It then rebuilds the caller's monthly items from the written rows.
            BusinessEntityResult<BEBudget> result = new BusinessEntityResult<BEBudget>();

            BCBudgetMethodContext methodContext = new BCBudgetMethodContext(result);
            methodContext.Target = beBudget;
            methodContext.MethodCode = MethodCode_Modify;

            // Preloaded XComp, company, department and account are placed on the context. Null
            // values are loaded there when needed.
            methodContext.XComp = beXComp;
            methodContext.Comp = (beXComp == null) ? null : beXComp.Comp;
            methodContext.Bu = beBu;
            methodContext.Kmk = beKmk;

            // The full checks run only when allContaintsCheck is true. Modify passes true and
            // ModifyCoreWrapper passes false.
            if (allContaintsCheck)
            {
                //チェック系制約の追加
                methodContext.Constraints.Add(new ExceptionConstraintNotNull());
                methodContext.Constraints.Add(new ExceptionConstraintSpec());
                methodContext.Constraints.Add(new ExceptionConstraintLocked()
                {
                    AllIdLocked = beBudget != null && beBudget.BuId == 0,
                });
                methodContext.Constraints.Add(new ExceptionConstraintUniqueMonth());
                methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));
            }

            // These checks run on every call: management mode, unused account, master references
            // and summary reference.
            methodContext.Constraints.Add(new ConstraintInvalidBudgetManagement());
            methodContext.Constraints.Add(new ConstraintBudgetUnusedKmk());
            methodContext.Constraints.Add(new ConstraintBudgetExistRefMaster());
            methodContext.Constraints.Add(new ConstraintBudgetExistRefRem());

            // 注）ここでマスタロックを取ると、登録済みのマスタロックを追加データエラーで検出してしまう。

            if (methodContext.RetrieveXComp() == false)
            {
                return result;
            }

            // The account needed for the amount columns below is held on the context once these
            // checks pass.
            result = (BusinessEntityResult<BEBudget>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 全部門を表現する場合は 0 を指定し、0 で渡された場合は共通部門を取得
            if (beBudget.BuId == 0)
            {
                // Department 0 is mapped to the common department, and the caller's object is
                // changed in place. The rows and the delete below use the mapped Id.
                if (methodContext.RetrieveCommonBu() == false)
                {
                    return result;
                }

                beBudget.BuId = methodContext.CommonBu.Id;
            }

            List<BEBudgetCore> sourceCoreList = new List<BEBudgetCore>();

            //挿入の場合は別途処理が入るため、挿入の場合は対象の予算情報の摘要が空となっています。
            if (updateCheck || (targetRemOrder == 0 && !string.IsNullOrEmpty(beBudget.Summary)))
            {
                // 取得済みの場合は取得結果を再利用します。
                if (methodContext.SourceCoreList == null)
                {
                    // Loads the stored rows into SourceCoreList only when no constraint has filled
                    // it yet.
                    methodContext.Retrieve(0, true);
                }

                if (methodContext.SourceCoreList != null)
                {
                    sourceCoreList.AddRange(methodContext.SourceCoreList);
                }
            }
            
            int remOrder = targetRemOrder;
            if (remOrder == 0 && !string.IsNullOrEmpty(beBudget.Summary))
            {
                // A summary budget with no given order takes the stored order of its first row;
                // SourceCoreList must then hold at least one row.
                remOrder = methodContext.SourceCoreList[0].SummaryOrder;
            }

            List<BEBudgetCore> insertCoreList = CreateBaseCoreList(methodContext.XComp.MonthRanges);

            // The update path is taken only when the stored rows match the new month set: same
            // count and every new month present. Example: ten active months and ten stored rows
            // for those months → update. Nine stored rows, or one month missing → delete and
            // insert.
            bool isUpdate = false;
            Dictionary<IntDate, BEBudgetCore> sourceDict = null;
            if (methodContext.SourceCoreList != null && insertCoreList.Count == methodContext.SourceCoreList.Count)
            {
                sourceDict = methodContext.SourceCoreList.ToDictionary(target => target.Month);
                // ToDictionary throws if two stored rows share a month value.
                isUpdate = insertCoreList.TrueForAll(target => sourceDict.ContainsKey(target.Month));
            }
            
            insertCoreList.ForEach(
                beBudgetCore =>
                    {
                        beBudgetCore.BudgetType = beBudget.BudgetType;
                        beBudgetCore.BuId = beBudget.BuId;
                        beBudgetCore.DistributionMode = beBudget.DistributionMode;
                        beBudgetCore.KmkId = beBudget.KmkId;
                        beBudgetCore.HsId = beBudget.HsId;
                        beBudgetCore.Summary = beBudget.Summary;
                        beBudgetCore.SummaryOrder = remOrder;
                        beBudgetCore.HojoId = beBudget.HojoId;

                        if (isUpdate == true)
                        {
                            // On the update path, each new row takes the stored row's Id for its
                            // month, so BatchUpdate targets the existing records.
                            beBudgetCore.Id = sourceDict[beBudgetCore.Month].Id;
                        }

                        BEBudgetMonthlyItem monthlyItem = beBudget.MonthlyItem.Find(target => target.Month == beBudgetCore.Month.Month);

                        if (monthlyItem != null)
                        {
                            // The amount goes to the column of the context's account: a Dr account
                            // with 300 gives DrMoney 300, a Cr account gives CrMoney 300.
                            switch (methodContext.Kmk.DrCrMode)
                            {
                                case DrCrMode.Dr:
                                    beBudgetCore.DrMoney = monthlyItem.Money;
                                    break;

                                case DrCrMode.Cr:
                                    beBudgetCore.CrMoney = monthlyItem.Money;
                                    break;
                            }
                        }

                    }
                );

            DABudget daBudget = DAFactory.Instance.CreateDABudget();

            try
            {
                if (isUpdate == true)
                {
                    int resultRowsCount = 0;
                    daBudget.BatchUpdate(insertCoreList, out resultRowsCount);
                }
                else
                {
                    // The delete clears this department, account, sub-account, text and type
                    // before the insert, so the new rows do not clash with the old ones on the
                    // unique keys.
                    daBudget.Delete(beBudget.BuId, beBudget.KmkId, beBudget.HojoId, beBudget.Summary,
                        new List<BudgetType>() { beBudget.BudgetType }, false, false);

                    int resultRowsCount = 0;
                    daBudget.BatchInsert(insertCoreList, out resultRowsCount);
                }
                result.Target = beBudget;
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_Summary:
                    case DbConstraints.UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_SummaryOrder:
                        constraintError = new ConstraintUnique("009",
                            ErrorMessageConstraint.GetUniqueIdMessage2("摘要行"));
                        break;

                    default:
                        throw;
                }

                return (BusinessEntityResult<BEBudget>)methodContext.SetConstraintError(constraintError);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.FK_Budget_BuId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "部門"));
                        break;

                    case DbConstraints.FK_Budget_KmkId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "勘定科目"));
                        break;

                    case DbConstraints.FK_Budget_HojoId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "補助科目"));
                        break;

                    case DbConstraints.FK_Budget_HsId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "本社支社情報"));
                        break;

                    default:
                        throw;
                }

                return (BusinessEntityResult<BEBudget>)methodContext.SetConstraintError(constraintError);
            }

            //予算情報の金額情報を登録データから再設定
            beBudget.MonthlyItem.Clear();

            // Monthly items are rebuilt from the written rows. The returned budget has one item
            // per active month, and unsupplied months read 0. Since only one column was set, each
            // net equals the submitted amount.
            insertCoreList.ForEach(
                target =>
                {
                    BEBudgetMonthlyItem returnMonthlyItem = new BEBudgetMonthlyItem();
                    returnMonthlyItem.Month = target.Month.Month;
                    // UpdateTime is taken from each row in turn, so the last row's value is what
                    // remains.
                    beBudget.UpdateTime = target.UpdateTime;
                    switch (methodContext.Kmk.DrCrMode)
                    {
                        case DrCrMode.Dr:
                            returnMonthlyItem.Money = target.DrMoney - target.CrMoney;
                            break;

                        case DrCrMode.Cr:
                            returnMonthlyItem.Money = target.CrMoney - target.DrMoney;
                            break;
                    }

                    beBudget.MonthlyItem.Add(returnMonthlyItem);
                }
                );

            return result;
        }
        #endregion

        #region CopyInternal

        /// <summary>
        /// 予算を指定した予算区分から指定した予算区分へ複製する。
        /// </summary>
        /// <param name="source">複製元予算区分</param>
        /// <param name="destination">複製先予算区分</param>
        /// <returns>複製処理結果。</returns>
        [MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_Copy_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessResult IBCBudgetInternal.Copy_Internal(BudgetType source, BudgetType destination)
        {
            // Copies one budget type into another: the destination is cleared through
            // Initialize_Internal (department id 0, summary rows included), then the source rows
            // are copied with one InsertSelect.
            BusinessResult result = new BusinessResult();
            BCBudgetMethodContext methodContext = new BCBudgetMethodContext(result);

            methodContext.MethodCode = MethodCode_Copy_Internal;

            AccBusinessResult initResult
                = BCFactory.Instance.CreateBCBudgetInternal()
                    .Initialize_Internal(0, true, new List<BudgetType>() { destination });
            if (initResult.Status == BusinessStatus.Error)
            {
                // On failure, three characters from the ninth position of the inner error code are
                // passed on, with its message and nested result.
                methodContext.SetConstraintError(initResult.ErrorCode.Substring(8, 3), initResult.ErrorMessage);
                result.InnerResult = initResult;
                return result;
            }

            try
            {
                // The copy is one data-layer call, so there are no per-row rules here.
                DAFactory.Instance.CreateDABudget().InsertSelect(source, destination);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_Summary:
                    case DbConstraints.UK_Budget_BudgetType_Month_BuId_KmkId_HojoId_SummaryOrder:
                        // Unique clashes during the copy use code "010" rather than the "009" used
                        // by the other writers.
                        constraintError = new ConstraintUnique("010",
                            ErrorMessageConstraint.GetUniqueIdMessage2(BCBudget.Info));
                        break;

                    default:
                        throw;
                }
                return methodContext.SetConstraintError(constraintError);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.FK_Budget_BuId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "部門"));
                        break;

                    case DbConstraints.FK_Budget_KmkId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "勘定科目"));
                        break;

                    case DbConstraints.FK_Budget_HojoId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "補助科目"));
                        break;

                    case DbConstraints.FK_Budget_HsId:
                        constraintError = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCBudget.Info, "本社支社情報"));
                        break;

                    default:
                        throw;
                }

                return methodContext.SetConstraintError(constraintError);
            }

            return result;
        }

        #endregion
    }
    #endregion
}
