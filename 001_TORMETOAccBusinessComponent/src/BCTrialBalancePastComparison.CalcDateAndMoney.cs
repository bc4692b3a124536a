/*
 * Builds the money figures and row layout for a trial balance that compares the current year with
 * up to four earlier years. CreatePastCalcDate works out each year column's period from the past
 * term's month breakdown. CreateZanCalcCondition turns that period and the screen condition into a
 * balance-calculation condition. CalcPastComparisonMoney turns per-column balance records into one
 * money entry per account. CreatePastComparisonBase then takes that result and builds one row per
 * axis entry, filling account rows (with their child totals and difference columns) through
 * SetKmkRow. No instance state is kept; every method works only on its arguments.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    public partial class BCTrialBalancePastComparison : ContextBoundObject
    {
        #region 対象期間
        /// <summary>
        /// 過去比較財務諸表の対象期間情報を作成します。
        /// </summary>
        /// <param name="beCondition">画面抽出条件</param>
        /// <param name="monthRangeList">該当決算情報の月度内訳一覧</param>
        /// <param name="pastCompTermList">過去財務比較期間一覧</param>
        /// <param name="yearColumnType">年度欄</param>
        /// <returns>対象期間(Fromは過去の開始日、Toは過去の終了日)</returns>
        private PeriodDate CreatePastCalcDate(
            BEAccCondition beCondition,
            List<BEMonthRange> monthRangeList,
            List<BEPastCompTerm> pastCompTermList,
            YearColumnType yearColumnType)
        {
            // Both dates start at 0 and are returned unchanged when no past term matches the
            // column or no half or quarter period is found, so callers get a 0/0 period instead of
            // an exception.
            PeriodDate calcDate = new PeriodDate { DateFrom = 0, DateTo = 0 };

            BEPastCompTerm pastCompTermTarget = null;

            int monthFrom = 0;
            int monthTo = 0;

            // Any column type not listed here, including the current year, is looked up as
            // Current.
            switch (yearColumnType)
            {
                case YearColumnType.Before1:
                    // List.Find returns the first term whose YearBefore matches, so any later
                    // duplicate for the same year is ignored.
                    pastCompTermTarget = pastCompTermList.Find(delegate(BEPastCompTerm pastCompTerm) { return pastCompTerm.YearBefore == YearBefore.Before1Year; });
                    break;

                case YearColumnType.Before2:
                    pastCompTermTarget = pastCompTermList.Find(delegate(BEPastCompTerm pastCompTerm) { return pastCompTerm.YearBefore == YearBefore.Before2Year; });
                    break;

                case YearColumnType.Before3:
                    pastCompTermTarget = pastCompTermList.Find(delegate(BEPastCompTerm pastCompTerm) { return pastCompTerm.YearBefore == YearBefore.Before3Year; });
                    break;

                case YearColumnType.Before4:
                    pastCompTermTarget = pastCompTermList.Find(delegate(BEPastCompTerm pastCompTerm) { return pastCompTerm.YearBefore == YearBefore.Before4Year; });
                    break;

                default:
                    pastCompTermTarget = pastCompTermList.Find(delegate(BEPastCompTerm pastCompTerm) { return pastCompTerm.YearBefore == YearBefore.Current; });
                    break;
            }

            // A year column with no matching past term yields the 0/0 period.
            if (pastCompTermTarget == null)
            {
                return calcDate;
            }

            // 画面抽出条件が日付の場合
            if (beCondition.CalcPeriodCompareType == CalcPeriodCompareType.Month)
            {
                // In month mode the screen dates are located in the current period's month ranges.
                // The resulting month numbers are then applied to the past term's month ranges, so
                // both lists must use the same month numbering.
                int containMonthFrom = MonthRangeTool.GetContainMonth(monthRangeList, beCondition.CalcDateFrom);
                int containMonthTo = MonthRangeTool.GetContainMonth(monthRangeList, beCondition.CalcDateTo);

                // The same From/To pair is adjusted twice: once scanning forward for the From
                // month and once scanning backward for the To month.
                monthFrom = this.AdjustCalcDateFrom(true, containMonthFrom, containMonthTo, pastCompTermTarget.PastMonthRangeList);
                monthTo = this.AdjustCalcDateFrom(false, containMonthFrom, containMonthTo, pastCompTermTarget.PastMonthRangeList);
            }
            // 画面抽出条件が決算期単位の場合
            else if (beCondition.CalcPeriodCompareType == CalcPeriodCompareType.AccountingPeriod)
            {
                // In accounting-period mode the screen dates are ignored, and the whole past term
                // from its start date to its end date is used.
                monthFrom = MonthRangeTool.GetContainMonth(pastCompTermTarget.PastMonthRangeList, pastCompTermTarget.StartDate);
                monthTo = MonthRangeTool.GetContainMonth(pastCompTermTarget.PastMonthRangeList, pastCompTermTarget.EndDate);
            }
            // 半期･四半期指定の場合
            else
            {
                // 過去期の月度内訳から取得した計算期間
                PeriodDate calcPeriod = this.GetHalfAndQuarterMonthRange(false, beCondition.CalcPeriodCompareType, null, pastCompTermTarget.PastMonthRangeList);

                // GetHalfAndQuarterMonthRange returns null when the compare type matches none of
                // its six half or quarter cases. In that case the 0/0 period is returned.
                if (calcPeriod == null)
                {
                    return calcDate;
                }

                monthFrom = MonthRangeTool.GetContainMonth(pastCompTermTarget.PastMonthRangeList, calcPeriod.DateFrom);
                monthTo = MonthRangeTool.GetContainMonth(pastCompTermTarget.PastMonthRangeList, calcPeriod.DateTo);
            }

            // The month numbers are mapped back to the past term's month-range objects so that the
            // year can be read with the month.
            BEPastMonthRange fromMonthRange = MonthRangeTool.GetMonthRangeObject(pastCompTermTarget.PastMonthRangeList, monthFrom);
            BEPastMonthRange toMonthRange = MonthRangeTool.GetMonthRangeObject(pastCompTermTarget.PastMonthRangeList, monthTo);

            // The date is built as Year*10000 + Month*100, leaving the day digits at zero. For
            // example, a range with Month 4 gives Year*10000 + 400. Both From and To carry only
            // year and month in this form.
            calcDate.DateFrom = (IntDate)(fromMonthRange.Year * 10000 + fromMonthRange.Month * 100);
            calcDate.DateTo = (IntDate)(toMonthRange.Year * 10000 + toMonthRange.Month * 100);

            return calcDate;
        }

        /// <summary>
        /// 指定した期間の半期もしくは四半期の月度内訳を取得する。
        /// </summary>
        /// <param name="isCurrent">当期か過去期か</param>
        /// <param name="calcPeriodCompareType">計算単位</param>
        /// <param name="currentMonthRangeList">当期の月度内訳</param>
        /// <param name="pastMonthRangeList">過去期の月度内訳</param>
        /// <returns>指定期間の月度内訳</returns>
        private PeriodDate GetHalfAndQuarterMonthRange(bool isCurrent, CalcPeriodCompareType calcPeriodCompareType, List<BEMonthRange> currentMonthRangeList, List<BEPastMonthRange> pastMonthRangeList)
        {
            // Stays null for any compare type other than the four quarter and two half cases, such
            // as Month or AccountingPeriod.
            PeriodDate calcPeriod = null;

            switch (calcPeriodCompareType)
            {
                // Quarter cases pass HalfMode.None, and half cases pass QuarterMode.None.
                // GetCalcMonthRange relies on HalfMode.None to choose the quarter lookup.
                case CalcPeriodCompareType.SpecifyFirstQuarter:
                    calcPeriod = this.GetCalcMonthRange(isCurrent, HalfMode.None, QuarterMode.First, currentMonthRangeList, pastMonthRangeList);
                    break;

                case CalcPeriodCompareType.SpecifySecondQuarter:
                    calcPeriod = this.GetCalcMonthRange(isCurrent, HalfMode.None, QuarterMode.Second, currentMonthRangeList, pastMonthRangeList);
                    break;

                case CalcPeriodCompareType.SpecifyThirdQuarter:
                    calcPeriod = this.GetCalcMonthRange(isCurrent, HalfMode.None, QuarterMode.Third, currentMonthRangeList, pastMonthRangeList);
                    break;

                case CalcPeriodCompareType.SpecifyFourthQuarter:
                    calcPeriod = this.GetCalcMonthRange(isCurrent, HalfMode.None, QuarterMode.Fourth, currentMonthRangeList, pastMonthRangeList);
                    break;

                case CalcPeriodCompareType.SpecifyRestHalf:
                    calcPeriod = this.GetCalcMonthRange(isCurrent, HalfMode.Rest, QuarterMode.None, currentMonthRangeList, pastMonthRangeList);
                    break;

                case CalcPeriodCompareType.SpecifyFirstHalf:
                    calcPeriod = this.GetCalcMonthRange(isCurrent, HalfMode.FirstHalf, QuarterMode.None, currentMonthRangeList, pastMonthRangeList);
                    break;
            }

            return calcPeriod;
        }

        /// <summary>
        /// 指定した年のＦｒｏｍ、Ｔｏの月度を調整する。
        /// </summary>
        /// <param name="isFrom">Ｆｒｏｍか</param>
        /// <param name="monthFrom">期間抽出条件
        /// のＦｒｏｍが含まれている月度の月(1～12)</param>
        /// <param name="monthTo">期間抽出条件のＴｏが含まれている月度の月(1～12)</param>
        /// <param name="pastMonthRangeList">計算期間内の過去決算情報の月度内訳</param>
        /// <returns>調整後の月度の月(1～12)</returns>
        private int AdjustCalcDateFrom(bool isFrom, int monthFrom, int monthTo, List<BEPastMonthRange> pastMonthRangeList)
        {
            // Both loops run at least once, so this is always assigned before Month is read on
            // return.
            BEPastMonthRange pastMonthRange = null;

            if (isFrom)
            {
                // Scans forward for up to 12 month numbers starting at monthFrom, wrapping numbers
                // above 12 back to 1. For example, with monthFrom 11 the lookups are 11, 12, 1, 2
                // and so on. The scan stops at the first range whose State flag is set or whose
                // Month equals monthTo.
                for (int i = monthFrom; i < monthFrom + 12; i++)
                {
                    // 12を超えた場合、-12した月度を参照する。
                    if (i <= 12)
                    {
                        pastMonthRange = MonthRangeTool.GetMonthRangeObject(pastMonthRangeList, i);
                    }
                    else
                    {
                        pastMonthRange = MonthRangeTool.GetMonthRangeObject(pastMonthRangeList, i - 12);
                    }

                    // If neither condition ever holds, the loop ends on its twelfth lookup, and
                    // that range's Month is returned.
                    if (pastMonthRange.State || pastMonthRange.Month == monthTo)
                    {
                        break;
                    }
                }
            }
            else
            {
                // Mirror of the From scan: it walks backward from monthTo and wraps numbers below
                // 1 up to 12. For example, with monthTo 2 the lookups are 2, 1, 12, 11. It stops
                // at a set State flag or at Month equal to monthFrom.
                for (int i = monthTo; i > monthTo - 12; i--)
                {
                    // 0以下の場合、+12した月度を参照する。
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
            }

            // Returns the Month of the range where the scan stopped, not the loop index.
            return pastMonthRange.Month;
        }

        /// <summary>
        /// 半期もしくは四半期の計算期間を取得する。
        /// </summary>
        /// <param name="isCurrent">当期か過去期か</param>
        /// <param name="halfMode">半期区分</param>
        /// <param name="quarterMode">四半期区分</param>
        /// <param name="currentMonthRangeList">当期の月度内訳</param>
        /// <param name="pastMonthRangeList">過去期の月度内訳</param>
        /// <returns>計算期間</returns>
        private PeriodDate GetCalcMonthRange(bool isCurrent, HalfMode halfMode, QuarterMode quarterMode, List<BEMonthRange> currentMonthRangeList, List<BEPastMonthRange> pastMonthRangeList)
        {
            // This initial instance is replaced in every branch below by the MonthRangeTool
            // result.
            PeriodDate calcPeriod = new PeriodDate();

            // isCurrent chooses which month list is read; the other list may be null. Within that
            // list, HalfMode.None chooses the quarter lookup driven by quarterMode; any other
            // halfMode chooses the half lookup.
            if (isCurrent)
            {
                if (halfMode == HalfMode.None)
                {
                    calcPeriod = MonthRangeTool.GetQuarterPeriod(currentMonthRangeList, quarterMode);
                }
                else
                {
                    calcPeriod = MonthRangeTool.GetHalfPeriod(currentMonthRangeList, halfMode);
                }
            }
            else if (halfMode == HalfMode.None)
            {
                calcPeriod = MonthRangeTool.GetQuarterPeriod(pastMonthRangeList, quarterMode);
            }
            else
            {
                calcPeriod = MonthRangeTool.GetHalfPeriod(pastMonthRangeList, halfMode);
            }

            return calcPeriod;
        }
        #endregion

        #region 画面抽出条件 作成
        /// <summary>
        /// 消込出力用検索条件を作成する
        /// </summary>
        /// <param name="beCondition">抽出条件</param>
        /// <param name="calcDate">計算期間</param>
        /// <param name="yearColumnType">年度欄</param>
        /// <param name="calcWay">消込対象の計算方法</param>
        /// <returns>消込出力用検索条件</returns>
        private BEZanCalcCondition CreateZanCalcCondition(BEAccCondition beCondition, PeriodDate calcDate, YearColumnType yearColumnType, CalcWayForZanCalc calcWay)
        {
            BEZanCalcCondition zanCalcCond = new BEZanCalcCondition();

            // 年度情報
            switch (yearColumnType)
            {
                case YearColumnType.Before1:
                    zanCalcCond.YearBefore = YearBefore.Before1Year;
                    break;
                case YearColumnType.Before2:
                    zanCalcCond.YearBefore = YearBefore.Before2Year;
                    break;
                case YearColumnType.Before3:
                    zanCalcCond.YearBefore = YearBefore.Before3Year;
                    break;
                case YearColumnType.Before4:
                    zanCalcCond.YearBefore = YearBefore.Before4Year;
                    break;
            }

            // 決算整理仕訳の抽出条件
            if (beCondition.CalcType == CalcType.UnClosed)
            {
                zanCalcCond.CalcTypes = CalcTypeForZanCalcFlags.WithoutAdjust;
            }
            else
            {
                zanCalcCond.CalcTypes = CalcTypeForZanCalcFlags.WithAdjust;
            }

            // 先頭繰越、次期繰越は制御しない
            zanCalcCond.IsOccurInOrder = false;
            // 消込方法
            zanCalcCond.CalcWay = calcWay;
            // データ種類フラグ
            zanCalcCond.DataType = DataTypeForZanCalc.Money;
            // 科目属性
            zanCalcCond.KmkAttributeType = KmkAttributeType.All;
            // 期間
            zanCalcCond.CalcDateFrom = calcDate.DateFrom;
            // The period comes from CreatePastCalcDate, so a column without a past term passes 0
            // for both dates.
            zanCalcCond.CalcDateTo = calcDate.DateTo;

            // 伝票大分類
            zanCalcCond.JournalClassFrom = beCondition.JournalClassFrom;
            zanCalcCond.JournalClassTo = beCondition.JournalClassTo;

            // 分析条件
            zanCalcCond.ManageClassTypes = beCondition.ManageClassType;

            // 消費税抜き
            zanCalcCond.IsInTax = beCondition.OtherCondition.IsInTax;

            // 一般補助
            zanCalcCond.IsCommonHojo = false;

            // 印紙のみ
            zanCalcCond.IsStamp = false;

            // 部門条件
            zanCalcCond.BuCondition.BuId = beCondition.BuCondition.BuId;
            zanCalcCond.BuCondition.IsGroup = beCondition.BuCondition.IsGroup;
            zanCalcCond.BuCondition.BuGroup = beCondition.BuCondition.BuGroup;

            // Set to true whatever the screen condition holds.
            zanCalcCond.IsDateClass = true;

            return zanCalcCond;
        }
        #endregion

        #region 金額算出
        /// <summary>
        /// 消込データから金額情報を計算する。
        /// </summary>
        /// <param name="zanDictionary">年度列情報をKeyとする消込データ情報のリスト</param>
        /// <param name="yearColumnTypeList">出力対象の年度列情報リスト</param>
        /// <param name="kmkList">出力対象の科目情報のリスト</param>
        /// <param name="calcType">消込方式</param>
        /// <returns>過去比較財務諸表の科目情報のリスト</returns>
        private List<BETrialBalancePastComparison> CalcPastComparisonMoney(
             Dictionary<YearColumnType, List<BEZanCalc>> zanDictionary,
             List<YearColumnType> yearColumnTypeList,
             List<BEKmk> kmkList,
             CalcType calcType)
        {

            // 指示による残高金額
            List<BETrialBalancePastComparison> pastComparisonMoneyList = new List<BETrialBalancePastComparison>();

            // 科目情報
            kmkList.ForEach(delegate(BEKmk kmk)
            {
                // Created lazily, so an account with no matching balance record in any year column
                // produces no entry in the result.
                BETrialBalancePastComparison pastComparison = null;

                // 年度情報
                yearColumnTypeList.ForEach(delegate(YearColumnType yearColumnType)
                {
                    // 計算金額列は除外
                    if (yearColumnType == YearColumnType.Difference
                        || yearColumnType == YearColumnType.Ratio)
                    {
                        // Difference and Ratio are derived columns; SetKmkRow computes them later
                        // from the other columns.
                        return;
                    }

                    // 当該年度の消込情報を取得
                    List<BEZanCalc> zanCalcListTarget = null;
                    // TryGetValue leaves the list null when the column has no data; that column is
                    // then skipped for every account.
                    zanDictionary.TryGetValue(yearColumnType, out zanCalcListTarget);

                    if (zanCalcListTarget == null)
                    {
                        return;
                    }

                    // The first balance record with the same account Id is used, and later
                    // duplicates are ignored.
                    BEZanCalc zanCalcTarget = zanCalcListTarget.Find(delegate(BEZanCalc zanCalc)
                    {
                        return zanCalc.Kmk.Id == kmk.Id;
                    }
                    );

                    if (zanCalcTarget == null)
                    {
                        return;
                    }

                    if (pastComparison == null)
                    {
                        pastComparison = new BETrialBalancePastComparison
                        {
                            ItemDictionary = new Dictionary<YearColumnType, BETrialBalancePastComparisonItem>()
                        };

                        pastComparison.DisplayItemType = DisplayItemType.Kmk;
                        pastComparison.KmkId = kmk.Id;
                    }

                    BETrialBalancePastComparisonItem item = new BETrialBalancePastComparisonItem();

                    // The occurrence money and the total money both apply the debit/credit sign
                    // rule. CalcTotalMoney recomputes the occurrence money itself.
                    item.SetBeforeMergeAxisMoneyInfo(calcType, this.CalcOccurMoney(zanCalcTarget), this.CalcTotalMoney(zanCalcTarget));

                    // Dictionary.Add throws when the key already exists, so a year column listed
                    // twice in yearColumnTypeList raises an exception here.
                    pastComparison.ItemDictionary.Add(yearColumnType, item);
                }
                );

                if (pastComparison != null)
                {
                    pastComparisonMoneyList.Add(pastComparison);
                }
            }
            );

            // Holds at most one entry per account, in kmkList order, each with DisplayItemType
            // Kmk.
            return pastComparisonMoneyList;
        }

        /// <summary>
        /// 発生金額を計算する。
        /// </summary>
        /// <param name="zanCalc">消込データ</param>
        /// <returns>発生金額</returns>
        private decimal CalcOccurMoney(BEZanCalc zanCalc)
        {
            // Debit minus credit, negated for credit-side accounts. For example, Dr 500 and Cr 800
            // give -300 for a debit account and 300 for a credit account. Any other DrCrMode makes
            // RequiresNegateOccurMoney throw.
            decimal occurMoney = zanCalc.DrMoney - zanCalc.CrMoney;

            // 貸借区分が貸方の科目の場合
            if (this.RequiresNegateOccurMoney(zanCalc.Kmk))
            {
                return decimal.Negate(occurMoney);
            }
            else
            {
                return occurMoney;
            }
        }

        /// <summary>
        /// 指定の科目で発生金額の符号反転が必要かどうかをチェック。
        /// </summary>
        /// <param name="kmk">チェック対象の科目</param>
        /// <returns>反転が必要な場合は true</returns>
        private bool RequiresNegateOccurMoney(BEKmk kmk)
        {
            // Only Dr and Cr are accepted. Any other mode, including DrCrMode.None, raises the
            // invalid-enum exception, which aborts the whole money calculation.
            switch (kmk.DrCrMode)
            {
                case DrCrMode.Dr:
                    return false;
                case DrCrMode.Cr:
                    return true;
                default:
                    throw AccExceptionFactory.CreateInvalidEnumException("貸借区分");
            }
        }

        /// <summary>
        /// 残高金額を計算する。
        /// </summary>
        /// <param name="zanCalc">消込データ</param>
        /// <returns>残高金額</returns>
        private decimal CalcTotalMoney(BEZanCalc zanCalc)
        {
            //残高金額 = 先頭残高金額 + 発生金額
            decimal totalMoney = zanCalc.ZenZanMoney + this.CalcOccurMoney(zanCalc);

            // For example, a carried-forward balance of 1000 with an occurrence of 300 gives 1300.
            return totalMoney;
        }
        #endregion

        #region 過去比較基底作成
        /// <summary>
        /// 軸情報と消込データから出力表の基底を形成する。
        /// </summary>
        /// <param name="axisList">科目軸情報リスト</param>
        /// <param name="calculatedPastComparisonList">消し込んだデータリスト</param>
        /// <param name="yearColumnTypeList">年度欄リスト</param>
        /// <param name="kmkList">科目リスト</param>
        /// <param name="is0Yen">0円表示フラグ</param>
        /// <param name="collationType">COBOL照合順の使用状態</param>
        /// <returns>過去比較情報リスト</returns>
        private List<BETrialBalancePastComparison> CreatePastComparisonBase(
            List<BETrialBalanceAxis> axisList,
            List<BETrialBalancePastComparison> calculatedPastComparisonList,
            List<YearColumnType> yearColumnTypeList,
            List<BEKmk> kmkList,
            bool is0Yen,
            DatabaseCollationType collationType)
        {
            // Each row that survives the zero-money check is added to both lists as the same
            // object. Calc rows are completed by SetCalcRow after being added to the first list.
            List<BETrialBalancePastComparison> pastComparisonBaseKmk = new List<BETrialBalancePastComparison>();
            List<BETrialBalancePastComparison> pastComparisonBaseKmkAndCalc = new List<BETrialBalancePastComparison>();

            List<BEKmk> usedKmkList = null;

            // 0円表示の場合はすべての科目を対象とする。
            if (is0Yen)
            {
                // usedKmkList is passed only to SetCalcRow, to limit which accounts a calculation
                // row may draw on.
                usedKmkList = kmkList;
            }
            // 消込結果リストに存在する科目のみ対象とする。
            else
            {
                // Keeps only the accounts that CalcPastComparisonMoney produced an entry for,
                // meaning accounts with at least one matched balance record.
                usedKmkList = kmkList.FindAll(delegate(BEKmk kmk)
                {
                    return calculatedPastComparisonList.Exists(delegate(BETrialBalancePastComparison pastComparison)
                    {
                        return pastComparison.DisplayItemType == DisplayItemType.Kmk
                            && pastComparison.KmkId == kmk.Id;
                    });
                });
            }

            // One row per axis entry, kept in axis order; a Kmk row can be dropped below.
            axisList.ForEach(delegate(BETrialBalanceAxis axis)
            {
                BETrialBalancePastComparison row = new BETrialBalancePastComparison();

                row.LayoutId = axis.LayoutId;
                row.DisplayItemType = axis.DisplayItemType;
                row.InsertPositionKmkCode = axis.InsertPositionKmkCode;
                row.OrderNumber = axis.OrderNumber;
                row.GroupCategory = axis.GroupCategory;
                row.GroupType = axis.GroupType;

                // Initial lock state; SetKmkRow resets it from the account and its child accounts.
                row.Lock = axis.DisplayItemType == DisplayItemType.Kmk
                    && axis.Kmk.KmkLockType == MasterLockType.Locked;

                // axis.Kmk is read only for account rows.
                row.KmkId = axis.DisplayItemType == DisplayItemType.Kmk
                  ? axis.Kmk.Id
                  : 0; //科目行以外は0

                row.ItemName = axis.DisplayItemType == DisplayItemType.Calc
                     ? axis.ItemName
                     : string.Empty;

                if (axis.DisplayItemType == DisplayItemType.Kmk)
                {
                    this.SetKmkRow(row, calculatedPastComparisonList, axis, yearColumnTypeList);

                    // Without zero display, an account row is dropped from both lists when none of
                    // its columns, including Difference and Ratio, has non-zero money.
                    if (!is0Yen)
                    {
                        // 金額なし。表示しないことにする。
                        if (!this.IsExistMoney(yearColumnTypeList, row.ItemDictionary))
                        {
                            return;
                        }
                    }
                }

                pastComparisonBaseKmk.Add(row);

                // Calculation rows receive the full axis list. Account rows already dropped above
                // are not in it as rows, but they remain in axisList.
                if (axis.DisplayItemType == DisplayItemType.Calc)
                {
                    this.SetCalcRow(row, calculatedPastComparisonList, axis, usedKmkList, yearColumnTypeList, is0Yen, axisList);
                }

                pastComparisonBaseKmkAndCalc.Add(row);
            }
            );

            // When zero display is off and no account row survived, the first list is returned.
            if (!is0Yen)
            {
                //指定科目に科目行が存在しない場合、科目のみの出力とする。
                if (!pastComparisonBaseKmk.Exists(delegate(BETrialBalancePastComparison target) { return target.DisplayItemType == DisplayItemType.Kmk; }))
                {
                    return pastComparisonBaseKmk;
                }
            }

            return pastComparisonBaseKmkAndCalc;
        }

        /// <summary>
        /// 科目行に値をセットする。
        /// </summary>
        /// <param name="kmkRow">科目行</param>
        /// <param name="calculatedPastComparisonList">金額情報リスト</param>
        /// <param name="beAxis">軸行データ</param>
        /// <param name="yearColumnTypeList">年度欄情報リスト</param>
        private void SetKmkRow(
            BETrialBalancePastComparison kmkRow,
            List<BETrialBalancePastComparison> calculatedPastComparisonList,
            BETrialBalanceAxis beAxis,
            List<YearColumnType> yearColumnTypeList)
        {
            // Shared by both column loops below; each iteration assigns a new instance before
            // using it.
            BETrialBalancePastComparisonItem item = null;

            // 当該科目の消込計算結果を取得
            BETrialBalancePastComparison targetCalculatedPastComparison =
                calculatedPastComparisonList.Find(delegate(BETrialBalancePastComparison calculatedPastComparison)
                     {
                         // Matches by account Id only. This is enough because every entry from
                         // CalcPastComparisonMoney is an account entry.
                         return calculatedPastComparison.KmkId == kmkRow.KmkId;
                     }
                    );

            // 属性によるグループ情報を取得
            BCTrialBalancePastComparison.KmkAttType kmkAttType = this.CheckAttGroup(beAxis.Kmk);

            Dictionary<YearColumnType, BETrialBalancePastComparisonItem> itemDictionary = new Dictionary<YearColumnType, BETrialBalancePastComparisonItem>();

            yearColumnTypeList.ForEach(delegate(YearColumnType yearColumnType)
            {
                if (yearColumnType == YearColumnType.Difference
                     || yearColumnType == YearColumnType.Ratio)
                {
                    return;
                }

                // 科目のロック設定を反映
                kmkRow.Lock = beAxis.Kmk.KmkLockType == MasterLockType.Locked;

                item = new BETrialBalancePastComparisonItem();

                // 消込計算結果に存在しない 且つ 科目の計算方法が単純の場合
                if (beAxis.CalcWay == CalcWay.Simple && targetCalculatedPastComparison == null)
                {
                    // A simple account with no balance data shows 0. A total account with no own
                    // data still goes on to sum its children.
                    item.Money = 0;
                }
                else
                {
                    if (targetCalculatedPastComparison != null)
                    {
                        BETrialBalancePastComparisonItem targetItem = null;

                        targetCalculatedPastComparison.ItemDictionary.TryGetValue(yearColumnType, out targetItem);

                        // 親科目
                        decimal money = this.CalcMoneyNormal(false, targetItem, kmkAttType, beAxis, DrCrMode.None);

                        item.Money = money;
                    }

                    // 集計科目
                    if (beAxis.CalcWay == CalcWay.Total)
                    {
                        // Sums the children's money into the parent's money for this column. A
                        // child with no calculated entry, or with nothing for this column, adds
                        // nothing.
                        beAxis.ChildKmkList.ForEach(delegate(BEKmk childKmk)
                        {
                            BETrialBalancePastComparisonItem childItem = null;

                            // Once any child is locked, the row stays locked for the rest of this
                            // column.
                            if (kmkRow.Lock == false)
                            {
                                kmkRow.Lock = childKmk.KmkLockType == MasterLockType.Locked;
                            }

                            BETrialBalancePastComparison child =
                                calculatedPastComparisonList.Find(
                                  delegate(BETrialBalancePastComparison calculatedPastComparison)
                                  { return calculatedPastComparison.KmkId == childKmk.Id; });

                            if (child == null)
                            {
                                return;
                            }

                            if (child.ItemDictionary.TryGetValue(yearColumnType, out childItem) == false)
                            {
                                return;
                            }

                            // 貸借による符号調整
                            decimal targetMoney = this.CalcMoneyNormal(true, childItem, kmkAttType, beAxis, childKmk.DrCrMode);

                            // 集計科目の場合
                            item.Money = item.Money + targetMoney;
                        }
                        );
                    }
                }

                // Add throws if yearColumnTypeList repeats a column.
                itemDictionary.Add(yearColumnType, item);
            }
            );

            // A second pass runs so that Difference and Ratio are computed only after all year
            // columns are filled, wherever they appear in the list.
            yearColumnTypeList.ForEach(
                delegate(YearColumnType yearColumnType)
                {
                    if (yearColumnType == YearColumnType.Difference
                        || yearColumnType == YearColumnType.Ratio)
                    {
                        item = new BETrialBalancePastComparisonItem();
                        // Difference is Current minus Before1. Ratio also goes through
                        // CalcMoneyDifference, which gives it Before1 minus Before2 and not a
                        // ratio.
                        item.Money = this.CalcMoneyDifference(itemDictionary, yearColumnType);

                        itemDictionary.Add(yearColumnType, item);
                    }
                }
                );

            kmkRow.ItemDictionary = itemDictionary;
        }

        /// <summary>
        /// 勘定科目属性から属性情報を調べ、勘定科目属性の内容を変換する。
        /// </summary>
        /// <param name="beKmk">勘定科目情報</param>
        /// <returns>属性グループ値</returns>
        private BCTrialBalancePastComparison.KmkAttType CheckAttGroup(BEKmk beKmk)
        {
            BCTrialBalancePastComparison.KmkAttType retAttType;

            // Asset is tested first, so an account that is also in the liability or equity group
            // is classed as Asset.
            if (beKmk.IsGroupType(KmkAttributeGroupType.Asset))
            {
                retAttType = BCTrialBalancePastComparison.KmkAttType.Asset;
            }
            else if (beKmk.IsGroupType(KmkAttributeGroupType.Liability) 
                || beKmk.IsGroupType(KmkAttributeGroupType.Equity))
            {
                retAttType = BCTrialBalancePastComparison.KmkAttType.LiabilityAndEquity;
            }
            else
            {
                retAttType = BCTrialBalancePastComparison.KmkAttType.Other;
            }

            return retAttType;
        }

        /// <summary>
        /// 消込データ情報、軸行情報、科目属性情報から貸借区分、金額情報を解析し、金額を算出する。
        /// </summary>
        /// <param name="isChild">対象科目が集計科目の内訳科目であることを示す値。</param>
        /// <param name="item">過去比較財務諸表の金額情報</param>
        /// <param name="kmkAttType">勘定科目属性</param>
        /// <param name="axis">対象科目行情報</param>
        /// <param name="childKmkDrCrMode">対象科目が集計科目の内訳科目の場合の、貸借区分</param>
        /// <returns>計算後の金額</returns>
        private decimal CalcMoneyNormal(bool isChild,
            BETrialBalancePastComparisonItem item,
            BCTrialBalancePastComparison.KmkAttType kmkAttType,
            BETrialBalanceAxis axis, DrCrMode childKmkDrCrMode)
        {
            // A null item, meaning no data for this column, yields 0.
            decimal targetMoney = 0;

            //内訳科目の金額を反転する条件
            //属性が資産で、内訳科目の貸借区分が貸方
            //属性が負債＋純資産で内訳科目の貸借区分が借方
            //属性がそれ以外で内訳科目の貸借区分が集計科目と異なる

            if (item != null)
            {
                if (isChild)
                {
                    // && binds tighter than ||, so the three conditions are alternatives. For
                    // example, an Other-group parent in debit mode negates a credit child: a
                    // stored 200 adds -200.
                    if (kmkAttType == BCTrialBalancePastComparison.KmkAttType.Asset
                        && childKmkDrCrMode == DrCrMode.Cr
                        || (kmkAttType == BCTrialBalancePastComparison.KmkAttType.LiabilityAndEquity
                        && childKmkDrCrMode == DrCrMode.Dr)
                        || (kmkAttType == BCTrialBalancePastComparison.KmkAttType.Other
                        && axis.Kmk.DrCrMode != childKmkDrCrMode))
                    {
                        targetMoney = decimal.Negate(item.GetBeforeMergeAxisMoney(axis.PaperType));
                    }
                    else
                    {
                        targetMoney = item.GetBeforeMergeAxisMoney(axis.PaperType);
                    }
                }
                else
                {
                    // A parent is negated only when its own mode runs against its asset or
                    // liability/equity group; Other-group parents are never negated. For example,
                    // a liability-group account in Dr mode holding 500 yields -500.
                    if (kmkAttType == BCTrialBalancePastComparison.KmkAttType.Asset
                        && axis.Kmk.DrCrMode == DrCrMode.Cr
                        || (kmkAttType == BCTrialBalancePastComparison.KmkAttType.LiabilityAndEquity
                        && axis.Kmk.DrCrMode == DrCrMode.Dr))
                    {
                        // 科目の貸借区分が属性と逆の場合、金額を反転させる。
                        targetMoney = decimal.Negate(item.GetBeforeMergeAxisMoney(axis.PaperType));
                    }
                    else
                    {
                        targetMoney = item.GetBeforeMergeAxisMoney(axis.PaperType);
                    }
                }
            }

            return targetMoney;
        }

        /// <summary>
        /// 増減金額を計算をする。
        /// </summary>
        /// <param name="dictionary">年度情報,金額情報ディクショナリ</param>
        /// <param name="yearColumnType">年度欄情報</param>
        /// <returns>該当の年度欄の増減金額</returns>
        private decimal CalcMoneyDifference(Dictionary<YearColumnType, BETrialBalancePastComparisonItem> dictionary, YearColumnType yearColumnType)
        {
            YearColumnType newerYearColumnType;
            YearColumnType olderYearColumnType;

            // Difference is Current minus Before1. Every other type passed in is taken as
            // Before1 minus Before2.
            if (yearColumnType == YearColumnType.Difference)
            {
                newerYearColumnType = YearColumnType.Current;
                olderYearColumnType = YearColumnType.Before1;
            }
            else
            {
                newerYearColumnType = YearColumnType.Before1;
                olderYearColumnType = YearColumnType.Before2;
            }

            BETrialBalancePastComparisonItem newerItem = null;
            BETrialBalancePastComparisonItem olderItem = null;

            dictionary.TryGetValue(newerYearColumnType, out newerItem);
            dictionary.TryGetValue(olderYearColumnType, out olderItem);

            // A column missing from the dictionary counts as 0. For example, current 1200 with no
            // Before1 gives 1200, and with Before1 at 1000 gives 200.
            decimal newerMoney = newerItem == null ? 0 : newerItem.Money;
            decimal olderMoney = olderItem == null ? 0 : olderItem.Money;

            return newerMoney - olderMoney;
        }

        /// <summary>
        /// 金額情報内部に、金額が存在するかをチェックする。
        /// </summary>
        /// <param name="yearColumnTypeList">年度列リスト</param>
        /// <param name="dictionary">過去比較財務諸表の金額情報</param>
        /// <returns>true:金額あり false:金額なし</returns>
        private bool IsExistMoney(List<YearColumnType> yearColumnTypeList, Dictionary<YearColumnType, BETrialBalancePastComparisonItem> dictionary)
        {
            bool isExist = false;

            // A null dictionary counts as having no money.
            if (dictionary == null)
            {
                return isExist;
            }

            // True as soon as any listed column, derived columns included, has non-zero money. For
            // example, Current 100 and Before1 100 give a Difference of 0, but Current still makes
            // this true. Missing columns are skipped.
            isExist = yearColumnTypeList.Exists(
                delegate(YearColumnType yearColumnType)
                {
                    BETrialBalancePastComparisonItem item = null;
                    dictionary.TryGetValue(yearColumnType, out item);

                    if (item == null)
                    {
                        return false;
                    }

                    if (item.Money != 0)
                    {
                        return true;
                    }

                    return false;
                }
            );

            return isExist;
        }
        #endregion
    }
}
