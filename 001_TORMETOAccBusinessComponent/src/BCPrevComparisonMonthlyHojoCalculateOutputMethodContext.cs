/*
 * Builds a previous-period comparison monthly report for the sub-accounts (補助) under one account
 * (科目), with the current and previous amount per month column, as one set of overrides in the base
 * class's step sequence. GetMasterContainer loads the company, past terms, accounts and the
 * account's sub-account list. CalculateZanCalc then fills four balance dictionaries: account-level
 * and sub-account-level, each for the current and previous term. CreateMonthlyItemList reads those
 * dictionaries through the nested RowCreator to produce one row per sub-account, then a total row,
 * then a difference row. SetTotal, CreateResult and SetRatio post-process those rows, and several
 * base steps are deliberately left as pass-throughs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    class BCPrevComparisonMonthlyHojoCalculateOutputMethodContext : BCPrevComparisonMonthlyCalculateOutputMethodContextBase
    {
        /// <summary>
        /// Sub-account list loaded on demand by RetrieveHojoSimple; it stays null until a fetch
        /// succeeds, so a non-null value also means the fetch already ran.
        /// </summary>
        private List<BEHojoSimple> m_HojoSimpleList;

        /// <summary>
        /// The four dictionaries below start empty in the constructor and are replaced only by
        /// CalculateZanCalc. CreateMonthlyItemList reads them, so it must run after a successful
        /// CalculateZanCalc, or the calculators are built over empty data.
        /// </summary>
        private Dictionary<IntDate, List<BEZanCalc>> KmkZanCalcDictuonary { get; set; }
        private Dictionary<IntDate, List<BEZanCalc>> KmkHojoZanCalcDictuonary { get; set; }
        private Dictionary<IntDate, List<BEZanCalc>> PrevKmkZanCalcDictuonary { get; set; }
        private Dictionary<IntDate, List<BEZanCalc>> PrevKmkHojoZanCalcDictuonary { get; set; }

        // ==========================================================================
        // Constructor
        // ==========================================================================
        public BCPrevComparisonMonthlyHojoCalculateOutputMethodContext(BusinessResult result)
            : base(result)
        {
            KmkZanCalcDictuonary = new Dictionary<IntDate, List<BEZanCalc>>();
            KmkHojoZanCalcDictuonary = new Dictionary<IntDate, List<BEZanCalc>>();
            PrevKmkZanCalcDictuonary = new Dictionary<IntDate, List<BEZanCalc>>();
            PrevKmkHojoZanCalcDictuonary = new Dictionary<IntDate, List<BEZanCalc>>();
        }

        // ==========================================================================
        // Override Method <RetrieveMaster>
        // ==========================================================================
        protected override List<LocalMasterSyncCacher> GetMasterSyncCacherList()
        {
            // Masters that must be synced before retrieval: accounts, sub-accounts, departments
            // and department groups, which the constraints and calculations below reference.
            return new List<LocalMasterSyncCacher>()
            {
                new KmkSyncCacher(), new HojoSyncCacher(),
                new BuSyncCacher(), new BuGroupSyncCacher()
            };
        }

        protected override List<TORMETO.BaseFramework.BusinessComponent.IBusinessConstraint> GetConstraints(BEAccCondition condition)
        {            
            // Constraints checked against the condition: the condition must be present and pass
            // the monthly sub-account validation, the referenced account and department/group
            // masters must exist and not be locked, and the department management mode and
            // department/account consistency rules must hold.
            return new List<TORMETO.BaseFramework.BusinessComponent.IBusinessConstraint>()
            {
                new ExceptionConstraintConditionNotNull(),
                new ExceptionConstraintCondition(() => condition.Validate_PrevComparisonMonthlyHojo(false, true)),
                new TORMETO.Acc.BusinessComponent.Constraints.ConstraintExsistRefMasterCondition(TORMETO.Acc.BusinessComponent.Constraints.ConstraintExsistRefMasterCondition.CheckType.Kmk, TORMETO.Acc.BusinessComponent.Constraints.ConstraintExsistRefMasterCondition.ConditionType.Condition),
                new TORMETO.Acc.BusinessComponent.Constraints.ConstraintExsistRefMasterCondition(TORMETO.Acc.BusinessComponent.Constraints.ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, TORMETO.Acc.BusinessComponent.Constraints.ConstraintExsistRefMasterCondition.ConditionType.Condition),
                new TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster(TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster.CheckType.Kmk, TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster.EntityType.Condition),
                new TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster(TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster.EntityType.Condition),
                new TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockBuBuManageMode(TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk),
                new TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockBuPLSpecifiedKmk(),
                new TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuConsistency(TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuConsistency.CheckBuManageType.None,TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuConsistency.EntityType.Condition),
                new TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuKmkConsistencyPL(TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuKmkConsistencyPL.EntityType.Condition),
                new TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuGroupEntryNotExists()
            };
        }
        
        /// <summary>
        /// Gathers the masters used by every later step into a sub-account-specific container.
        /// Either way the container carries this context's BusinessResult, so callers must check
        /// its status before using the collections.
        /// </summary>
        public override MonthlyCalcRelationMasterContainerBase GetMasterContainer()
        {
            MonthlyHojoCalcRelationMasterContainer masterContainer = new MonthlyHojoCalcRelationMasterContainer();

            // The && chain stops at the first failed retrieval, so later masters are not loaded
            // once an earlier one fails; each retrieval is expected to record its error on
            // BusinessResult.
            if (RetrieveXComp()
                && RetrievePastCompTerm()
                && RetrieveKmkList(Comp.DefaultKmkAttributePattern, true) // 科目属性を使う
                && RetrieveHojoSimple())
            {
                // Only on full success are the masters copied into the container, including the
                // previous past term that CalculatePrevKmkHojoZanCalcDictionary and
                // CreateMonthlyItemList later read back.
                masterContainer.SetXComp(XComp);
                masterContainer.SetPastCompTerm(PrevPastCompTerm);
                masterContainer.SetPastCompTermList(PastCompTermList);

                masterContainer.SetKmkCollection(KmkList);
                masterContainer.SetHojoCollection(m_HojoSimpleList);
            }
            else
            {
                // A failure with no error message means a retrieval returned false without
                // recording why, which is treated as a programming error and thrown rather than
                // returned.
                if (string.IsNullOrEmpty(BusinessResult.ErrorMessage))
                {
                    throw AccExceptionFactory.CreateInvalidOperationException("業務要求結果");
                }
                else
                {
                    masterContainer.BusinessResult = this.BusinessResult;
                    return masterContainer;
                }
            }

            masterContainer.BusinessResult = this.BusinessResult;
            return masterContainer;
        }

        /// <summary>
        /// Loads the sub-accounts of the account in the condition, sorted by Id, through the cached
        /// lookup, and keeps them in m_HojoSimpleList. A second call returns true straight away
        /// without refetching. On an error status it records the error code and message via
        /// SetConstraintError and returns false, leaving the field null so a later call tries
        /// again.
        /// </summary>
        private bool RetrieveHojoSimple()
        {
            if (this.m_HojoSimpleList != null)
            {
                return true;
            }

            BEAccCondition accCondition = CastToAccCondition();
            BEHojoCondition condition;
            condition = new BEHojoCondition()
            {
                KmkId = accCondition.Kmk,
                OrderBy = BEHojoCondition.OrderByType.Id,
                OrderByDirection = true,
                ByCache = true
            };

            BusinessEntityResult<List<BEHojoSimple>> result;
            result = BCFactory.Instance.CreateBCHojo().FindSimple(condition);

            if (result.Status == TORMETO.BaseFramework.BusinessStatus.Error)
            {
                SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            else
            {
                this.m_HojoSimpleList = result.Target;
            }

            return true;
        }


        // ==========================================================================
        // Override Method <Calcurate>
        // ==========================================================================
        public override TORMETO.BaseFramework.BusinessResult CalculateZanCalc(MonthlyCalcRelationMasterContainerBase masterContainer)
        {
            TORMETO.BaseFramework.BusinessResult result;

            result = CalculateKmkZanCalc(masterContainer);
            if (result.Status == TORMETO.BaseFramework.BusinessStatus.Error)
            {
                return result;
            }

            result = CalculateKmkHojoZanCalc(masterContainer);
            if (result.Status == TORMETO.BaseFramework.BusinessStatus.Error)
            {
                return result;
            }

            return BusinessResult;//正常に完了
        }

        /// <summary>
        /// Computes account-level balances for the current and the previous term. Both dictionaries
        /// are stored only after both calculations succeed, so a failure in either leaves the
        /// earlier values (initially empty) in place. On failure the failing entity result is also
        /// attached as InnerResult.
        /// </summary>
        private TORMETO.BaseFramework.BusinessResult CalculateKmkZanCalc(MonthlyCalcRelationMasterContainerBase masterContainer)
        {
            BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> currentKmkZanCalcResult;
            BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> prevKmkZanCalcResult;

            // 今期の残高計算
            currentKmkZanCalcResult = this.CalculateCurrentKmkHojoZanCalcDictionary(masterContainer, false);
            if (currentKmkZanCalcResult.Status == TORMETO.BaseFramework.BusinessStatus.Error)
            {
                SetConstraintError(currentKmkZanCalcResult.ErrorCode, currentKmkZanCalcResult.ErrorMessage);
                BusinessResult.InnerResult = currentKmkZanCalcResult;
                return BusinessResult;
            }

            // 前期の残高計算
            prevKmkZanCalcResult = this.CalculatePrevKmkHojoZanCalcDictionary(masterContainer, false);
            if (prevKmkZanCalcResult.Status == TORMETO.BaseFramework.BusinessStatus.Error)
            {
                SetConstraintError(prevKmkZanCalcResult.ErrorCode, prevKmkZanCalcResult.ErrorMessage);
                BusinessResult.InnerResult = prevKmkZanCalcResult;
                return BusinessResult;
            }

            // These account-level totals later feed the difference row, where they are compared
            // with the sum of the sub-account rows.
            this.KmkZanCalcDictuonary = currentKmkZanCalcResult.Target;
            this.PrevKmkZanCalcDictuonary = prevKmkZanCalcResult.Target;

            return BusinessResult;//正常に完了
        }

        /// <summary>
        /// Same flow as CalculateKmkZanCalc, but with the sub-account calculation way, producing
        /// the per-sub-account balances used for the normal rows and the total row.
        /// </summary>
        private TORMETO.BaseFramework.BusinessResult CalculateKmkHojoZanCalc(MonthlyCalcRelationMasterContainerBase masterContainer)
        {
            BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> currentKmkHojoZanCalcResult;
            BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> prevKmkHojoZanCalcResult;

            // 今期の残高計算
            currentKmkHojoZanCalcResult = this.CalculateCurrentKmkHojoZanCalcDictionary(masterContainer, true);
            if (currentKmkHojoZanCalcResult.Status == TORMETO.BaseFramework.BusinessStatus.Error)
            {
                SetConstraintError(currentKmkHojoZanCalcResult.ErrorCode, currentKmkHojoZanCalcResult.ErrorMessage);
                BusinessResult.InnerResult = currentKmkHojoZanCalcResult;
                return BusinessResult;
            }

            // 前期の残高計算
            prevKmkHojoZanCalcResult = this.CalculatePrevKmkHojoZanCalcDictionary(masterContainer, true);
            if (prevKmkHojoZanCalcResult.Status == TORMETO.BaseFramework.BusinessStatus.Error)
            {
                SetConstraintError(prevKmkHojoZanCalcResult.ErrorCode, prevKmkHojoZanCalcResult.ErrorMessage);
                BusinessResult.InnerResult = prevKmkHojoZanCalcResult;
                return BusinessResult;
            }

            this.KmkHojoZanCalcDictuonary = currentKmkHojoZanCalcResult.Target;
            this.PrevKmkHojoZanCalcDictuonary = prevKmkHojoZanCalcResult.Target;

            return BusinessResult;//正常に完了
        }

        /// <summary>
        /// Chooses the KmkHojo or Kmk calculation way from the flag and runs the base balance
        /// calculation over the current term's interval list, using the primary-account attribute.
        /// </summary>
        private BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> CalculateCurrentKmkHojoZanCalcDictionary(MonthlyCalcRelationMasterContainerBase masterContainer, bool isCalcWayKmkHojo)
        {
            BEAccCondition condition = CastToAccCondition();

            CalcWayForZanCalc calcWay = (isCalcWayKmkHojo)
                ? CalcWayForZanCalc.KmkHojo : CalcWayForZanCalc.Kmk;
            return this.CalculateZanCalc(
                calcWay,
                this.GetIntervalList(),
                masterContainer,
                condition,
                KmkAttributeType.PrimaryAccount);

        }

        /// <summary>
        /// Like the current-term version, but over the interval list derived from the previous past
        /// term and the company's month ranges, with false as the third argument.
        /// </summary>
        private BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> CalculatePrevKmkHojoZanCalcDictionary(MonthlyCalcRelationMasterContainerBase masterContainer, bool isCalcWayKmkHojo)
        {
            BEAccCondition condition = CastToAccCondition();

            List<PeriodDate> prevIntervalList = GetPrevIntervalList(masterContainer.PrevPastCompTerm, masterContainer.XComp.MonthRanges, false);

            // With no previous intervals, for example when there is no earlier term, it skips the
            // calculation and returns a result holding an empty dictionary instead of an error, so
            // the report can still be built with only current amounts.
            if (!prevIntervalList.Any())
            {
                return new BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>>()
                {
                    Target = new Dictionary<IntDate, List<BEZanCalc>>()
                };
            }

            CalcWayForZanCalc calcWay = (isCalcWayKmkHojo)
                ? CalcWayForZanCalc.KmkHojo : CalcWayForZanCalc.Kmk;
            
            return this.CalculateZanCalc(
                calcWay,
                prevIntervalList,
                masterContainer,
                condition,
                KmkAttributeType.PrimaryAccount);
        }

        // ==========================================================================
        // Override Method <Create>
        // ==========================================================================
        public override IEnumerable<IMonthlyReportEntity> CreateMonthlyItemList(MonthlyCalcRelationMasterContainerBase masterContainer, int lastMoneySetColumnNumber)
        {
            // The interval lists given to the calculators must match the ones used in
            // CalculateZanCalc. Note the previous list here is requested with true as the third
            // argument, not the false used during calculation.
            var rowCreator = new RowCreator(
                    this.CastToAccCondition(),
                    masterContainer,
                    this.KmkZanCalcDictuonary,
                    this.KmkHojoZanCalcDictuonary,
                    this.PrevKmkZanCalcDictuonary,
                    this.PrevKmkHojoZanCalcDictuonary,
                    GetIntervalList(),
                    GetPrevIntervalList(masterContainer.PrevPastCompTerm, masterContainer.XComp.MonthRanges, true));

            MonthlyHojoCalcRelationMasterContainer hojCalRelationMasterContainer
                = CastToPrevComparisonMonthlyHojoCalcRelationMasterContainer(masterContainer);

            // One normal row per sub-account, in the order of the container's sub-account list,
            // with zero-only rows possibly dropped in CreateNoramal.
            var monthlyHojoList = rowCreator.ExecuteNormalRows(hojCalRelationMasterContainer.HojoList, lastMoneySetColumnNumber);
            // If no sub-account produced a row, the empty list is returned with no total or
            // difference row added.
            if (monthlyHojoList.Count == 0)
            {
                return monthlyHojoList;
            }
                        

            // The total row sums the normal rows column by column, and it is appended before the
            // difference row is computed from it.
            BEPrevComparisonMonthlyHojo totalMonthlyHojo
                = rowCreator.ExecuteTotal(monthlyHojoList, lastMoneySetColumnNumber);
            monthlyHojoList.Add(totalMonthlyHojo);

            BEPrevComparisonMonthlyHojo differenceMonthlyHojo
                = rowCreator.ExecuteDifference(totalMonthlyHojo, lastMoneySetColumnNumber);
            // The difference row is appended last, so the list order is: normal rows, then total,
            // then difference.
            monthlyHojoList.Add(differenceMonthlyHojo);

            return monthlyHojoList;
        }

        /// <summary>
        /// 試算表形相に合わせて期間を結合.
        /// </summary>
        /// <remarks>
        /// 月別補助の場合、試算表形式に合わせる処理は存在しない
        /// よって何もせずに返す
        /// </remarks>
        /// <returns>受け取ったリストをそのまま返す</returns>
        public override IEnumerable<IMonthlyReportEntity> MergeTrialBalanceAxis(IEnumerable<IMonthlyReportEntity> monthlyList, MonthlyCalcRelationMasterContainerBase masterContainer, int lastMoneySetColumnNumber)
        {
            return monthlyList;
        }

        /// <summary>
        /// Nothing is hidden for locked masters in this report; the list passes through unchanged.
        /// </summary>
        public override IEnumerable<IMonthlyReportEntity> HideItemCaseOfLock(IEnumerable<IMonthlyReportEntity> monthlyList)
        {
            return monthlyList;
        }

        /// <summary>
        /// Applies totals according to the condition's calculation type. Occur asks every row to
        /// compute its own total. Balance returns the rows unchanged. OccurBalance is not supported
        /// and throws, and any other value throws as an invalid enum.
        /// </summary>
        public override IEnumerable<IMonthlyReportEntity> SetTotal(IEnumerable<IMonthlyReportEntity> monthlyList, int lastMoneySetColumnNumber, MonthlyCalcRelationMasterContainerBase masterContainer)
        {
            BEAccCondition condition = CastToAccCondition();
            switch (condition.CalcType)
            {
                case CalcType.Occur:
                    return this.SetOccurTotal(monthlyList, condition);

                case CalcType.Balance:
                    return monthlyList;

                case CalcType.OccurBalance:
                    throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);

                default:
                    throw AccExceptionFactory.CreateInvalidEnumException("CalcType");
            }

        }

        /// <summary>
        /// Requires the sequence to be the concrete List&lt;BEPrevComparisonMonthlyHojo&gt; built
        /// by CreateMonthlyItemList. Any other sequence type, such as a LINQ projection, makes the
        /// cast throw. Rows are updated in place and the same list is returned.
        /// </summary>
        private IEnumerable<IMonthlyReportEntity> SetOccurTotal(IEnumerable<IMonthlyReportEntity> monthlyList, BEAccCondition condition)
        {
            var monthlyHojoList = CastToPrevComparisonMonthlyHojoList(monthlyList);
            monthlyHojoList
                .ForEach(monthlyHojo => monthlyHojo.SetTotal(condition));

            return monthlyHojoList;
        }
        
    	/// <summary>
    	/// No reference-master data is cleared for this report; the list passes through unchanged.
    	/// </summary>
    	public override IEnumerable<IMonthlyReportEntity> ClearReferenceMaster(IEnumerable<IMonthlyReportEntity> monthlyList)
        {
            return monthlyList;
        }

        /// <summary>
        /// Wraps the finished rows and the last money column number in the report's result type.
        /// The cast throws unless the list is the concrete row list.
        /// </summary>
        public override TORMETO.BaseFramework.BusinessResult CreateResult(int lastMoneySetColumnNumber, IEnumerable<IMonthlyReportEntity> monthlyList, MonthlyCalcRelationMasterContainerBase masterContainer)
        {
            var result
                = new BIPrevComparisonMonthlyHojoResult()
                {
                    LastMoneySetColumnNumber = lastMoneySetColumnNumber,
                    PrevComparisonMonthlyHojoList = CastToPrevComparisonMonthlyHojoList(monthlyList)
                };
                        
            return result;
        }

        /// <summary>
        /// Computes ratios on the report result according to the condition's calculation type. The
        /// result must be the type built by CreateResult, or the cast throws.
        /// </summary>
        public override TORMETO.BaseFramework.BusinessResult SetRatio(TORMETO.BaseFramework.BusinessResult result)
        {
            BIPrevComparisonMonthlyHojoResult monthlyHojoResult = CastToPrevComparisonMonthlyHojoResult(result);
            BEAccCondition condition = CastToAccCondition();
            BEPrevComparisonMonthlyHojoExtension.CalculateRatio(monthlyHojoResult, condition.CalcType);

            return monthlyHojoResult;
        }

        

        // ==========================================================================
        // Private Method <Cast>
        // ==========================================================================
        private MonthlyHojoCalcRelationMasterContainer CastToPrevComparisonMonthlyHojoCalcRelationMasterContainer(MonthlyCalcRelationMasterContainerBase masterContainer)
        {
            // All three cast helpers follow the same pattern: an as-cast followed by an is-check,
            // so both a wrong type and a null argument end in an InvalidOperationException instead
            // of returning null.
            MonthlyHojoCalcRelationMasterContainer hojCalRelationMasterContainer
                = masterContainer as MonthlyHojoCalcRelationMasterContainer;

            if (!(masterContainer is MonthlyHojoCalcRelationMasterContainer))
            {
                throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
            }

            return hojCalRelationMasterContainer;
        }
        
        private List<BEPrevComparisonMonthlyHojo> CastToPrevComparisonMonthlyHojoList(object monthlyList)
        {
            var monthlyHojoList = monthlyList as List<BEPrevComparisonMonthlyHojo>;

            if (!(monthlyList is List<BEPrevComparisonMonthlyHojo>))
            {
                throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
            }

            return monthlyHojoList;

        }

        private BIPrevComparisonMonthlyHojoResult CastToPrevComparisonMonthlyHojoResult(TORMETO.BaseFramework.BusinessResult result)
        {
            BIPrevComparisonMonthlyHojoResult monthlyHojoResult
                = result as BIPrevComparisonMonthlyHojoResult;

            if (!(result is BIPrevComparisonMonthlyHojoResult))
            {
                throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
            }

            return monthlyHojoResult;
        }

        /// <summary>
        ///  行の作成クラス
        /// </summary>
        private class RowCreator
        {
            /// <summary>条件</summary>
            private readonly BEAccCondition m_Condition;
            /// <summary>今期の科目金額計算機</summary>
            private readonly MonthlyReportMoneyCalculator m_CurrentKmkMoneyMoneyCalculator;
            /// <summary>今期の科目補助金額計算機</summary>
            private readonly MonthlyHojoReportMoneyCalculator m_CurrentKmkHojoMoneyMoneyCalculator;
            /// <summary>前期の科目金額計算機</summary>
            private readonly MonthlyReportMoneyCalculator m_PrevKmkMoneyMoneyCalculator;
            /// <summary>前期の科目補助金額計算機</summary>
            private readonly MonthlyHojoReportMoneyCalculator m_PrevKmkHojoMoneyMoneyCalculator;

            // ==========================================================================
            // Constructor
            // ==========================================================================
            public RowCreator(BEAccCondition condition,
                MonthlyCalcRelationMasterContainerBase masterContainer,
                Dictionary<IntDate, List<BEZanCalc>> currentKmkZanCalcDict,
                Dictionary<IntDate, List<BEZanCalc>> currentKmkHojoZanCalcDict,
                Dictionary<IntDate, List<BEZanCalc>> prevKmkZanCalcDict,
                Dictionary<IntDate, List<BEZanCalc>> prevKmkHojoZanCalcDict,
                List<PeriodDate> currentIntervalList,
                List<PeriodDate> prevIntervalList)
            {
                this.m_Condition = condition;

                // A calculator is created only for a non-null dictionary; otherwise its field
                // stays null, and the Create methods then return null for the rows that need it.
                // The sub-account calculators do not receive the master container.
                if (currentKmkZanCalcDict != null)
                {
                    m_CurrentKmkMoneyMoneyCalculator
                        = new MonthlyReportMoneyCalculator(currentKmkZanCalcDict, condition, masterContainer, currentIntervalList);
                }
                
                if (currentKmkHojoZanCalcDict != null)
                {
                    m_CurrentKmkHojoMoneyMoneyCalculator
                        = new MonthlyHojoReportMoneyCalculator(currentKmkHojoZanCalcDict, condition, currentIntervalList);
                }

                if (prevKmkZanCalcDict != null)
                {
                    m_PrevKmkMoneyMoneyCalculator
                        = new MonthlyReportMoneyCalculator(prevKmkZanCalcDict, condition, masterContainer, prevIntervalList);
                }

                if (prevKmkHojoZanCalcDict != null)
                {
                    m_PrevKmkHojoMoneyMoneyCalculator
                        = new MonthlyHojoReportMoneyCalculator(prevKmkHojoZanCalcDict, condition, prevIntervalList);
                }
            }

            // ==========================================================================
            // Method
            // ==========================================================================
            /// <summary>
            ///  通常の行を作成する
            /// </summary>
            /// <param name="hojoList">補助リスト</param>
            /// <param name="lastMoneySetColumnNumber">最終値を持つ列番号</param>
            public List<BEPrevComparisonMonthlyHojo> ExecuteNormalRows(List<BEHojoSimple> hojoList, int lastMoneySetColumnNumber)
            {
                // Rows for which CreateNoramal returns null are skipped, so the result can be
                // shorter than hojoList, or empty.
                List<BEPrevComparisonMonthlyHojo> monthlyHojoList = new List<BEPrevComparisonMonthlyHojo>();
                hojoList
                    .ForEach(hojo =>
                     {
                         BEPrevComparisonMonthlyHojo summaryHojo = CreateNoramal(hojo, lastMoneySetColumnNumber);
                         if (summaryHojo == null)
                         {
                             return;
                         }                        
                        
                        monthlyHojoList.Add(summaryHojo);
                     });
                
                return monthlyHojoList;
            }
            

            /// <summary>
            ///  通常の行
            /// </summary>
            /// <param name="hojo">補助</param>
            /// <param name="lastMoneySetColumnNumber">最終値を持つ列番号</param>
            /// <returns>通常の行</returns>
            private BEPrevComparisonMonthlyHojo CreateNoramal(BEHojoSimple hojo, int lastMoneySetColumnNumber)
            {
                var itemList
                    = this.CreateItemList(lastMoneySetColumnNumber, m_CurrentKmkHojoMoneyMoneyCalculator, m_PrevKmkHojoMoneyMoneyCalculator, hojo.Id);

                if (itemList == null)
                {
                    return null;
                }

                if (!m_Condition.OtherCondition.Is0Yen)
                {
                    // All returns true on an empty list, so with a column count of 0 every row is
                    // dropped unless zero-yen rows are requested.
                    if (itemList.All(item => item.Money == 0 && item.PrevMoney == 0))
                    {
                        return null;
                    }
                }

                return new BEPrevComparisonMonthlyHojo()
                {
                    Type = DataType.Normal,
                    HojoId = hojo.Id,
                    ItemList = itemList
                };
            }

            /// <summary>
            /// The parameter receives lastMoneySetColumnNumber, so exactly that many columns are
            /// produced. Returns null if either calculator is missing.
            /// </summary>
            private List<BEPrevComparisonMonthlyItem> CreateItemList(int intervalColumnCount, MonthlyHojoReportMoneyCalculator currentMoneyCalculator, MonthlyHojoReportMoneyCalculator prevMoneyCalculator, int hojoId)
            {
                if (currentMoneyCalculator == null || prevMoneyCalculator == null)
                {
                    return null;
                }

                List<BEPrevComparisonMonthlyItem> itemList = new List<BEPrevComparisonMonthlyItem>();
                for (int i = 0; i < intervalColumnCount; i++)
                {
                    itemList.Add(
                        this.CreatePrevComparisonMonthlyItem(i, currentMoneyCalculator, prevMoneyCalculator, hojoId));
                }

                return itemList;
            }

            private BEPrevComparisonMonthlyItem CreatePrevComparisonMonthlyItem(int columnIndex, MonthlyHojoReportMoneyCalculator currentMoneyCalculator, MonthlyHojoReportMoneyCalculator prevMoneyCalculator, int hojoId)
            {
                // Column numbers are 1-based while the calculators take the 0-based index: index 0
                // becomes ColumnNumber 1. Later lookups by ColumnNumber depend on this offset.
                return new BEPrevComparisonMonthlyItem()
                {
                    ColumnNumber = columnIndex + 1,
                    Money = currentMoneyCalculator.Execute(columnIndex, hojoId),
                    PrevMoney = prevMoneyCalculator.Execute(columnIndex, hojoId)
                };
            }

            /// <summary>
            ///  合計の行を作成する
            /// </summary>
            /// <param name="monthlyHojoList">通常の行</param>
            /// <param name="lastMoneySetColumnNumber">最終値を持つ列番号</param>
            /// <returns>合計の行</returns>
            public BEPrevComparisonMonthlyHojo ExecuteTotal(List<BEPrevComparisonMonthlyHojo> monthlyHojoList, int lastMoneySetColumnNumber)
            {
                return new BEPrevComparisonMonthlyHojo()
                {
                    Type = DataType.Total,
                    HojoId = 0,
                    ItemList = CreateTotalItemList(lastMoneySetColumnNumber, monthlyHojoList)
                };
            }

            private List<BEPrevComparisonMonthlyItem> CreateTotalItemList(int intervalColumnCount, List<BEPrevComparisonMonthlyHojo> monthlyHojoList)
            {
                List<BEPrevComparisonMonthlyItem> itemList = new List<BEPrevComparisonMonthlyItem>();
                for (int i = 0; i < intervalColumnCount; i++) 
                {
                    itemList.Add(
                        this.CreateToatalPrevComparisonMonthlyItem(i, monthlyHojoList));
                }

                return itemList;
            }

            /// <summary>
            /// Sums current and previous amounts for one column across all normal rows, matching
            /// items by ColumnNumber (columnIndex + 1). A row lacking that column adds nothing.
            /// Example: column 2 holds 100 in one row and 250 in another, giving a total Money of
            /// 350.
            /// </summary>
            private BEPrevComparisonMonthlyItem CreateToatalPrevComparisonMonthlyItem(int columnIndex, List<BEPrevComparisonMonthlyHojo> monthlyHojoList)
            {
                decimal money = 0;
                decimal prevMoney = 0;

                monthlyHojoList.ForEach(monthlyHojo =>
                    {
                        BEPrevComparisonMonthlyItem monthlyItem
                            = monthlyHojo.ItemList.Find(
                                item => item.ColumnNumber == (columnIndex + 1));
                        if (monthlyItem == null)
                        {
                            return;
                        }

                        money += monthlyItem.Money;
                        prevMoney += monthlyItem.PrevMoney;
                    });

                return new BEPrevComparisonMonthlyItem()
                    {
                        ColumnNumber = columnIndex + 1,
                        Money = money,
                        PrevMoney = prevMoney
                    };
            }


            /// <summary>
            ///  差額の行
            /// </summary>
            /// <param name="totalRow">合計の行</param>
            /// <param name="lastMoneySetColumnNumber">最終値を持つ列番号</param>
            /// <returns>差額の行</returns>
            public BEPrevComparisonMonthlyHojo ExecuteDifference(BEPrevComparisonMonthlyHojo totalRow, int lastMoneySetColumnNumber)
            {
                var kmkItemList
                    = this.CreateKmkItemList(
                        lastMoneySetColumnNumber, m_CurrentKmkMoneyMoneyCalculator, m_PrevKmkMoneyMoneyCalculator);
                if (kmkItemList == null)
                {
                    return null;
                }
             
                return new BEPrevComparisonMonthlyHojo()
                {
                    Type = DataType.Difference,
                    HojoId = 0,
                    ItemList = this.CreateDifferenceItemList(totalRow.ItemList, kmkItemList)
                };
            }
            
            /// <summary>
            /// Mirrors CreateItemList for the account-level calculators, producing 1-based columns
            /// up to the given count, or null when either calculator is missing.
            /// </summary>
            private List<BEPrevComparisonMonthlyItem> CreateKmkItemList(int intervalColumnCount, MonthlyReportMoneyCalculator currentMoneyCalculator, MonthlyReportMoneyCalculator prevMoneyCalculator)
            {
                if (currentMoneyCalculator == null || prevMoneyCalculator == null)
                {
                    return null;
                }

                List<BEPrevComparisonMonthlyItem> itemList = new List<BEPrevComparisonMonthlyItem>();
                for (int i = 0; i < intervalColumnCount; i++)
                {
                    itemList.Add(
                        this.CreateKmkPrevComparisonMonthlyItem(i, currentMoneyCalculator, prevMoneyCalculator));
                }

                return itemList;
            }

            /// <summary>
            /// Asks each account-level calculator for the condition's account, passing 0 as the
            /// last argument, for the given 0-based column.
            /// </summary>
            private BEPrevComparisonMonthlyItem CreateKmkPrevComparisonMonthlyItem(int columnIndex, MonthlyReportMoneyCalculator currentMoneyCalculator, MonthlyReportMoneyCalculator prevMoneyCalculator)
            {
                return new BEPrevComparisonMonthlyItem()
                {
                    ColumnNumber = columnIndex + 1,
                    Money = currentMoneyCalculator.Execute(columnIndex, m_Condition.Kmk, 0),
                    PrevMoney = prevMoneyCalculator.Execute(columnIndex, m_Condition.Kmk, 0)
                };
            }

            /// <summary>
            /// Iterates over the account-level columns, not the total's columns, so the difference
            /// row has one item per account column for which
            /// CreateDifferencePrevComparisonMonthlyItem returns a value.
            /// </summary>
            private List<BEPrevComparisonMonthlyItem> CreateDifferenceItemList(List<BEPrevComparisonMonthlyItem> totalItemList, List<BEPrevComparisonMonthlyItem> kmkItemList)
            {
                List<BEPrevComparisonMonthlyItem> itemList = new List<BEPrevComparisonMonthlyItem>();

                for (int i = 0; i < kmkItemList.Count; i++)
                {
                    BEPrevComparisonMonthlyItem cpmItem
                        = this.CreateDifferencePrevComparisonMonthlyItem(i, totalItemList, kmkItemList);
                    if (cpmItem != null)
                    {
                        itemList.Add(cpmItem);
                    }
                }
                return itemList;
            }

            /// <summary>
            /// Matches the account item and the total item by ColumnNumber. No account item yields
            /// null, so the column is skipped, and a missing total item counts as 0. Example:
            /// account Money 1000 and total Money 350 give a difference of 650, and the same
            /// subtraction is done for PrevMoney.
            /// </summary>
            private BEPrevComparisonMonthlyItem CreateDifferencePrevComparisonMonthlyItem(int columnIndex, List<BEPrevComparisonMonthlyItem> totalItemList, List<BEPrevComparisonMonthlyItem> kmkItemList)
            {
                BEPrevComparisonMonthlyItem kmkItem
                    = kmkItemList.Find(item => item.ColumnNumber == (columnIndex + 1));
                if (kmkItem == null)
                {
                    return null;
                }

                BEPrevComparisonMonthlyItem totalItem
                    = totalItemList.Find(item => item.ColumnNumber == (columnIndex + 1));

                decimal money = (totalItem == null) ? 0 : totalItem.Money;
                decimal prevMoney = (totalItem == null) ? 0 : totalItem.PrevMoney;

                return new BEPrevComparisonMonthlyItem()
                {
                    ColumnNumber = columnIndex + 1,
                    Money = kmkItem.Money - money,
                    PrevMoney = kmkItem.PrevMoney - prevMoney
                };
            }

        }
    }
}
