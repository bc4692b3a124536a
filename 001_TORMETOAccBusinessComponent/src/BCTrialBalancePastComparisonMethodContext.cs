/*
 * Holds the state for a report that sets the current accounting term beside past terms, and turns
 * the report condition into a date range for each year column. RetrievePastCompTerm loads the past
 * terms once and caches them in PastCompTermList. CreatePastCalcDate searches that list through
 * FindPastCompTerm, so the load has to run first. SetNecessaryPaperTypeList and
 * SetYearColumnTypeList fill the sheet and column lists from the output flags and the condition.
 * Both date builders branch on the condition's CalcPeriodCompareType, and a zero PeriodDate from
 * either one means no matching month data was found.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;


namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// Adds to the base report context the sheet flags, the per-column balance dictionaries and the
    /// helpers that map current and past month ranges to dates.
    /// </summary>
    class BCTrialBalancePastComparisonMethodContext : BCReportMethodContext
    {
        /// <summary>
        /// 抗コンストラクタ
        /// </summary>
        public BCTrialBalancePastComparisonMethodContext()
            : base()
        {
        }
        /// <summary>
        /// 結果付コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        public BCTrialBalancePastComparisonMethodContext(BusinessResult result)
            : base(result)
        {
        }
        /// <summary>
        /// 帳票種別付コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="sheetTypeFlags"></param>
        public BCTrialBalancePastComparisonMethodContext(BusinessResult result, OutputSheetTypeFlags sheetTypeFlags)
            : base(result)
        {
            // OutputSheetTypeFlags has a private setter and is assigned only here, so the other
            // two constructors leave it at its default.
            OutputSheetTypeFlags = sheetTypeFlags;
        }
        /// <summary>
        /// エンティティ名称
        /// </summary>
        public override string EntityName
        {
            get
            {
                // A fixed label, the same for every instance.
                return "比較財務諸表";
            }
        }
        /// <summary>
        /// 抽出条件
        /// </summary>
        public BEAccCondition Condition
        {
            // The explicit cast throws InvalidCastException if the base holds a condition of
            // another type, so callers must store a BEAccCondition.
            get { return (BEAccCondition)base.Condition; }
            set { base.Condition = value; }
        }
        /// <summary>
        /// 出力帳票種別
        /// </summary>
        public OutputSheetTypeFlags OutputSheetTypeFlags { get; private set; }
        /// <summary>
        /// Excel帳票に必要な従属名国リスト
        /// </summary>
        public List<PaperType> NecessaryPaperTypeList { get; private set; }
        /// <summary>
        /// "項目列"の年度選択肢リスト
        /// </summary>
        public List<YearColumnType> YearColumnTypeList { get; private set; }
        /// <summary>
        /// 決算年数それぞれの、キーと科目ごとの残高のディクショナリ
        /// </summary>
        public Dictionary<YearColumnType, List<BEZanCalc>> KmkZanCalcDictionary { get; set; }
        /// <summary>
        /// 決算年数それぞれの、キーと補助科目ごとの残高のディクショナリ
        /// </summary>
        public Dictionary<YearColumnType, List<BEZanCalc>> KmkBuZanCalcDictionary { get; set; }

        /// <summary>
        /// 残高集計に必要なデータを取得する
        /// </summary>
        /// <param name="beCondition"></param>
        /// <returns></returns>
        public bool RetrievePastCompTerm(BEPastCompTermCondition beCondition)
        {
            // The list is loaded only once per context: a later call with a different beCondition
            // returns true without querying again.
            if (this.PastCompTermList != null && this.PastCompTermList.Count > 0)
            {
                return true;
            }
            var result = new BCPastCompTerm().Find(beCondition);
            if (result.Status == BusinessStatus.Error)
            {
                // On error the failure is recorded through SetConstraintError and PastCompTermList
                // keeps its previous value, so callers must stop on false.
                SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }
            // FindPastCompTerm calls Find on this list, so it must be set before any call to
            // CreatePastCalcDate.
            this.PastCompTermList = result.Target;
            return true;
        }

        /// <summary>
        /// 出力帳票種別から必要な従属明細リストを作成する
        /// </summary>
        public void SetNecessaryPaperTypeList(bool isBuManageMode)
        {
            // A new list replaces the old one on each call, and entries are added in the fixed
            // order PT_T, PT_U, PT_J. With only the ProfitAndLoad flag set and
            // ProductionCostKmkMode off, the result is an empty list.
            var list = new List<PaperType>();
            if ((OutputSheetTypeFlags & OutputSheetTypeFlags.BalanceSheet) != 0)
            {
                // The BS sheet is added for a BalanceSheet request unless bu manage mode is on and
                // the company mode is PL.
                if (!(isBuManageMode && XComp.Comp.BuManageMode == BuManageMode.PL)) // 部門２セグ Ｂ／Ｓでは不要
                {
                    list.Add(PaperType.PT_T);
                }
            }
            // A Cost request or a BalanceSheet request adds PT_U. For example, flags of Cost alone
            // skip PT_T and add PT_U here.
            if ((OutputSheetTypeFlags & (OutputSheetTypeFlags.Cost | OutputSheetTypeFlags.BalanceSheet)) != 0)
            {
                list.Add(PaperType.PT_U);
            }
            // PT_J needs the company-level ProductionCostKmkMode switch and any one of the three
            // flags. For example, Cost with the switch on yields PT_U then PT_J.
            if (XComp.Comp.ProductionCostKmkMode && (OutputSheetTypeFlags & (OutputSheetTypeFlags.Cost | OutputSheetTypeFlags.BalanceSheet | OutputSheetTypeFlags.ProfitAndLoad)) != 0)
            {
                list.Add(PaperType.PT_J);
            }
            this.NecessaryPaperTypeList = list;
        }
        /// <summary>
        /// 項目列の年度選択肢リストを作成する
        /// </summary>
        public void SetYearColumnTypeList()
        {
            // Always yields five columns, and the first three are This, Last and One. Is5Periods
            // picks whether Two and Three or Four and Five follow them.
            var columnList = new List<YearColumnType>();
            columnList.Add(YearColumnType.This);
            columnList.Add(YearColumnType.Last);
            columnList.Add(YearColumnType.One);
            if (this.Condition.OtherCondition.Is5Periods)
            {
                columnList.Add(YearColumnType.Two);
                columnList.Add(YearColumnType.Three);
            }
            else
            {
                columnList.Add(YearColumnType.Four);
                columnList.Add(YearColumnType.Five);
            }
            this.YearColumnTypeList = columnList;
        }
        /// <summary>
        /// 当期の計算対象期間を求める
        /// </summary>
        /// <returns></returns>
        public PeriodDate CreateCurrentCalcDate()
        {
            // The result is a date range on the current company's calendar. The past-term
            // counterpart is CreatePastCalcDate.
            switch (this.Condition.CalcPeriodCompareType)
            {
                case CalcPeriodCompareType.AccountingPeriod:
                    // For AccountingPeriod, the chosen dates are widened to the whole month ranges that
                    // contain them: the start of the first range and the end of the last.
                    var start = MonthRangeTool.GetContainMonth(XComp.MonthRanges, Condition.CalcDateFrom);
                    var end = MonthRangeTool.GetContainMonth(XComp.MonthRanges, Condition.CalcDateTo);
                    var dateFrom = MonthRangeTool.GetMonthRangeObject(XComp.MonthRanges, start).FromDate;
                    var dateTo = MonthRangeTool.GetMonthRangeObject(XComp.MonthRanges, end).ToDate;
                    return new PeriodDate { DateFrom = dateFrom, DateTo = dateTo };

                case CalcPeriodCompareType.All:
                    // The All type uses the company's own start and end dates without touching the
                    // month ranges.
                    return new PeriodDate { DateFrom = XComp.Comp.StartDate, DateTo = XComp.Comp.EndDate };

                default:
                    // Only the current list is passed, so the half and quarter helper resolves
                    // against the current company's month ranges.
                    var period = this.GetHalfAndQuarterMonthRange(true, XComp.MonthRanges, null);
                    if (period == null || period.DateFrom == 0)
                    {
                        // 該当該当部署データがない場合
                        return new PeriodDate { DateFrom = 0, DateTo = 0 };
                    }
                    return period;
            }
        }
        /// <summary>
        /// 過去の計算対象期間を求める
        /// </summary>
        /// <param name="yearColumnType"></param>
        /// <returns></returns>
        public PeriodDate CreatePastCalcDate(YearColumnType yearColumnType)
        {
            // A null term means no cached past term matches the column. This also happens when the
            // list holds only other YearBefore values.
            var pastCompTerm = this.FindPastCompTerm(yearColumnType);
            if (pastCompTerm == null)
            {
                return new PeriodDate { DateFrom = 0, DateTo = 0 };
            }
            // FindPastMonth returns month indices, and a zero in either slot is its marker for no
            // match.
            var indexArray = this.FindPastMonth(pastCompTerm, pastCompTerm.PastMonthRangeList);
            if (indexArray[0] == 0 || indexArray[1] == 0)
            {
                return new PeriodDate { DateFrom = 0, DateTo = 0 };
            }
            var monthRangeFrom = MonthRangeTool.GetMonthRangeObject(pastCompTerm.PastMonthRangeList, indexArray[0]);
            var monthRangeTo = MonthRangeTool.GetMonthRangeObject(pastCompTerm.PastMonthRangeList, indexArray[1]);
            // The day part is left at zero. For example, a range with Year 2023 and Month 4 gives
            // 2023 * 10000 + 4 * 100 = 20230400.
            return new PeriodDate
            {
                DateFrom = ((IntDate)(monthRangeFrom.Year * 10000 + monthRangeFrom.Month * 100)),
                DateTo = ((IntDate)(monthRangeTo.Year * 10000 + monthRangeTo.Month * 100))
            };
        }
        /// <summary>
        /// 選択された期間区分にて現在または過去のデータを条件に合うようにして返す
        /// </summary>
        /// <param name="isCurrent"></param>
        /// <param name="currentMonthRangeList"></param>
        /// <param name="pastMonthRangeList"></param>
        /// <returns></returns>
        private PeriodDate GetHalfAndQuarterMonthRange(bool isCurrent, List<BEMonthRange> currentMonthRangeList, List<BEPastMonthRange> pastMonthRangeList)
        {
            // isCurrent selects which of the two lists is passed on, and the other list argument
            // is ignored, so callers pass null for it. Any type not listed yields the zero period,
            // which both callers treat as no data.
            switch (this.Condition.CalcPeriodCompareType)
            {
                case CalcPeriodCompareType.Quarter1:
                    return isCurrent ? GetCalcMonthRange(HalfMode.None, QuarterMode.First, currentMonthRangeList) :
                        GetCalcMonthRange(HalfMode.None, QuarterMode.First, pastMonthRangeList);
                case CalcPeriodCompareType.Quarter2:
                    return isCurrent ? GetCalcMonthRange(HalfMode.None, QuarterMode.Second, currentMonthRangeList) :
                        GetCalcMonthRange(HalfMode.None, QuarterMode.Second, pastMonthRangeList);
                case CalcPeriodCompareType.Quarter3:
                    return isCurrent ? GetCalcMonthRange(HalfMode.None, QuarterMode.Third, currentMonthRangeList) :
                        GetCalcMonthRange(HalfMode.None, QuarterMode.Third, pastMonthRangeList);
                case CalcPeriodCompareType.Quarter4:
                    return isCurrent ? GetCalcMonthRange(HalfMode.None, QuarterMode.Fourth, currentMonthRangeList) :
                        GetCalcMonthRange(HalfMode.None, QuarterMode.Fourth, pastMonthRangeList);
                case CalcPeriodCompareType.FirstHalf:
                    return isCurrent ? GetCalcMonthRange(HalfMode.FirstHalf, QuarterMode.None, currentMonthRangeList) :
                        GetCalcMonthRange(HalfMode.FirstHalf, QuarterMode.None, pastMonthRangeList);
                case CalcPeriodCompareType.LastHalf:
                    return isCurrent ? GetCalcMonthRange(HalfMode.SecondHalf, QuarterMode.None, currentMonthRangeList) :
                        GetCalcMonthRange(HalfMode.SecondHalf, QuarterMode.None, pastMonthRangeList);
                default:
                    return new PeriodDate { DateFrom = 0, DateTo = 0 };
            }
        }
        /// <summary>
        /// "（半期|四半期）"指定により対象期間を特定する
        /// </summary>
        /// <param name="halfMode"></param>
        /// <param name="quarterMode"></param>
        /// <param name="currentMonthRangeList"></param>
        /// <returns></returns>
        private PeriodDate GetCalcMonthRange(HalfMode halfMode, QuarterMode quarterMode, List<BEMonthRange> currentMonthRangeList)
        {
            // Any HalfMode of None is read as a quarter request, so callers pairing None with a
            // QuarterMode get a quarter and all others get a half.
            if (halfMode == HalfMode.None)
            {
                return MonthRangeTool.GetQuarterPeriod(currentMonthRangeList, quarterMode);
            }
            return MonthRangeTool.GetHalfPeriod(currentMonthRangeList, halfMode);
        }
        /// <summary>
        /// "（半期|四半期）"指定により対象期間を特定する
        /// </summary>
        /// <param name="halfMode"></param>
        /// <param name="quarterMode"></param>
        /// <param name="pastMonthRangeList"></param>
        /// <returns></returns>
        private PeriodDate GetCalcMonthRange(HalfMode halfMode, QuarterMode quarterMode, List<BEPastMonthRange> pastMonthRangeList)
        {
            // This overload mirrors the one above for past month ranges. Which overload runs is
            // fixed by the static type of the list argument.
            if (halfMode == HalfMode.None)
            {
                return MonthRangeTool.GetQuarterPeriod(pastMonthRangeList, quarterMode);
            }
            return MonthRangeTool.GetHalfPeriod(pastMonthRangeList, halfMode);
        }
        /// <summary>
        /// 月単位比較の月範囲の開始月終了月から、任意の期間から外れていればそれを補正する、開始月を補正する
        /// </summary>
        /// <param name="monthFrom"></param>
        /// <param name="monthTo"></param>
        /// <param name="pastMonthRangeList"></param>
        /// <returns></returns>
        private int AdjustCalcDateFrom(int monthFrom, int monthTo, List<BEPastMonthRange> pastMonthRangeList)
        {
            // The loop walks forward from monthFrom over at most twelve indices, wrapping past 12
            // back to 1. It stops at the first range whose State is true or whose Month equals
            // monthTo. For example, monthFrom 11 and monthTo 2 visit indices 11, 12, 1, 2.
            BEPastMonthRange pastMonthRange = null;
            // The loop always runs at least once, so pastMonthRange is assigned before it is read
            // below. If nothing breaks, the last visited range, one step before monthFrom,
            // supplies the result.
            for (int i = monthFrom; i < monthFrom + 12; i++)
            {
                if (i <= 12)
                {
                    pastMonthRange = MonthRangeTool.GetMonthRangeObject(pastMonthRangeList, i);
                }
                else
                {
                    pastMonthRange = MonthRangeTool.GetMonthRangeObject(pastMonthRangeList, i - 12);
                }
                if (pastMonthRange.State || pastMonthRange.Month == monthTo)
                {
                    break;
                }
            }
            return pastMonthRange.Month;
        }
        /// <summary>
        /// 月単位比較の月範囲の開始月終了月から、任意の期間から外れていればそれを補正する、終了月を補正する
        /// </summary>
        /// <param name="monthFrom"></param>
        /// <param name="monthTo"></param>
        /// <param name="pastMonthRangeList"></param>
        /// <returns></returns>
        private int AdjustCalcDateTo(int monthFrom, int monthTo, List<BEPastMonthRange> pastMonthRangeList)
        {
            // The loop mirrors AdjustCalcDateFrom, walking backward from monthTo and wrapping
            // indices at or below 0 up by 12. For example, monthTo 2 visits 2, 1, 12, 11 and so
            // on. It stops at a range whose State is true or whose Month equals monthFrom.
            BEPastMonthRange pastMonthRange = null;
            for (int i = monthTo; i > monthTo - 12; i--)
            {
                if (i > 0)
                {
                    pastMonthRange = MonthRangeTool.GetMonthRangeObject(pastMonthRangeList, i);
                }
                else
                {
                    pastMonthRange = MonthRangeTool.GetMonthRangeObject(pastMonthRangeList, i + 12);
                }
                if (pastMonthRange.State || pastMonthRange.Month == monthFrom)
                {
                    break;
                }
            }
            // When no range stops the loop, this is the Month of the range one step after monthTo.
            return pastMonthRange.Month;
        }
        /// <summary>
        /// yearColumnTypeにマッチするBEPastCompTermオブジェクトを返す
        /// </summary>
        /// <param name="yearColumnType"></param>
        /// <returns></returns>
        private BEPastCompTerm FindPastCompTerm(YearColumnType yearColumnType)
        {
            // Each column maps to one YearBefore value: Last to one year before, One to two years
            // before, Two to three and Three to four.
            switch (yearColumnType)
            {
                case YearColumnType.Last:
                    return this.PastCompTermList.Find(pastCompTerm => pastCompTerm.YearBefore == YearBefore.Before1Year);
                case YearColumnType.One:
                    return this.PastCompTermList.Find(pastCompTerm => pastCompTerm.YearBefore == YearBefore.Before2Year);
                case YearColumnType.Two:
                    return this.PastCompTermList.Find(pastCompTerm => pastCompTerm.YearBefore == YearBefore.Before3Year);
                case YearColumnType.Three:
                    return this.PastCompTermList.Find(pastCompTerm => pastCompTerm.YearBefore == YearBefore.Before4Year);
                default:
                    // This case covers This and any other value not listed, and it matches the
                    // Current term. Find returns null when no term matches.
                    return this.PastCompTermList.Find(pastCompTerm => pastCompTerm.YearBefore == YearBefore.Current);
            }
        }
        /// <summary>
        /// "（任意の期間|半期|四半期）"が選択されたことにより抽出対象月の範囲を特定する
        /// </summary>
        /// <param name="pastCompTerm"></param>
        /// <param name="pastMonthRangeList"></param>
        /// <returns></returns>
        private int[] FindPastMonth(BEPastCompTerm pastCompTerm, List<BEPastMonthRange> pastMonthRangeList)
        {
            // The new array starts as zeros, so any branch that finds no month leaves the zero
            // marker that CreatePastCalcDate checks. Slot 0 holds the start index and slot 1 the
            // end index.
            var indexArray = new int[2];
            switch (Condition.CalcPeriodCompareType)
            {
                case CalcPeriodCompareType.AccountingPeriod:
                    // The chosen dates are located on the current company's month ranges. The
                    // resulting month numbers are then moved inward onto the past term's ranges by
                    // the two Adjust helpers.
                    var monthFrom = MonthRangeTool.GetContainMonth(XComp.MonthRanges, Condition.CalcDateFrom);
                    var monthTo = MonthRangeTool.GetContainMonth(XComp.MonthRanges, Condition.CalcDateTo);
                    indexArray[0] = AdjustCalcDateFrom(monthFrom, monthTo, pastMonthRangeList);
                    indexArray[1] = AdjustCalcDateTo(monthFrom, monthTo, pastMonthRangeList);
                    break;
                case CalcPeriodCompareType.All:
                    // For All, the past term's own start and end dates are located directly in its
                    // month ranges.
                    indexArray[0] = MonthRangeTool.GetContainMonth(pastMonthRangeList, pastCompTerm.StartDate);
                    indexArray[1] = MonthRangeTool.GetContainMonth(pastMonthRangeList, pastCompTerm.EndDate);
                    break;
                default:
                    // Only the past list is passed, and the check rejects the period if either end
                    // is zero.
                    var period2 = this.GetHalfAndQuarterMonthRange(false, null, pastMonthRangeList);
                    if (period2 == null || period2.DateFrom == 0 || period2.DateTo == 0)
                    {
                        //該当該当部署データがない場合
                        return indexArray;
                    }
                    indexArray[0] = MonthRangeTool.GetContainMonth(pastMonthRangeList, period2.DateFrom);
                    indexArray[1] = MonthRangeTool.GetContainMonth(pastMonthRangeList, period2.DateTo);
                    break;
            }
            return indexArray;
        }

        #region MethodContextDefine
        /// <summary>
        /// Holds the constants 0 and 1 for a start and an end position.
        /// </summary>
        private static class MethodContextDefine
        {
            public const int StartDate = 0;
            public const int EndDate = 1;
        }
        #endregion
    }
}
