/*
 * Computes one amount for a sub-account (hojo) in one report column from ZanCalc rows grouped by
 * period start date. The column index picks a period from the interval list, that period's
 * DateFrom selects the row list, and the first row with the requested HojoId supplies the figures.
 * The condition's CalcType chooses between the occurrence amount and the balance (ZenZanMoney plus
 * occurrence). Missing data at any step yields 0.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 月次報告補助科目用の計算を行うクラス
    /// </summary>
    internal class MonthlyHojoReportMoneyCalculator
    {
        /// <summary>
        /// The dictionary is stored as given, so later changes made by the caller are visible here.
        /// </summary>
        private readonly Dictionary<IntDate, List<BEZanCalc>> m_ZanCalcDictionary;
        private readonly BEAccCondition m_Condition;
        private readonly List<PeriodDate> m_IntervalList;

        public MonthlyHojoReportMoneyCalculator(Dictionary<IntDate, List<BEZanCalc>> zanCalcDict, BEAccCondition condition, IEnumerable<PeriodDate> intervalList)
        {
            this.m_ZanCalcDictionary = zanCalcDict;
            this.m_Condition = condition;
            // The intervals are copied, so the column-to-period mapping is fixed at construction.
            this.m_IntervalList = new List<PeriodDate>(intervalList);
        }

        public decimal Execute(int columnIndex, int targetHojoId)
        {
            // With no intervals or no rows the result is 0 before columnIndex is used, so an
            // out-of-range index is not detected in that case.
            if (this.m_IntervalList.Count == 0 || this.m_ZanCalcDictionary.Count == 0)
            {
                return 0m;
            }
            // columnIndex is 0-based; an index outside the interval list throws from the list
            // indexer.
            IntDate fromDate = this.m_IntervalList[columnIndex].DateFrom;
            BEZanCalc zanCalc = GetZanCalc(GetZanCalcList(fromDate), targetHojoId);
            if (zanCalc == null)
            {
                return 0m;
            }
            return this.CalcMoney(zanCalc);
        }

        private List<BEZanCalc> GetZanCalcList(IntDate fromDate)
        {
            List<BEZanCalc> result = null;
            this.m_ZanCalcDictionary.TryGetValue(fromDate, out result);
            return result;
        }

        private BEZanCalc GetZanCalc(List<BEZanCalc> zanCalcList, int targetHojoId)
        {
            if (zanCalcList == null)
            {
                return null;
            }
            // If several rows share the HojoId, only the first one counts.
            return zanCalcList.Find(zanCalc => zanCalc.HojoId == targetHojoId);
        }

        private decimal CalcMoney(BEZanCalc zanCalc)
        {
            // Only Occur and Balance are supported; any other CalcType throws.
            CalcType calcType = this.m_Condition.CalcType;
            if (calcType == CalcType.Occur)
            {
                return this.CalcOccurMoney(zanCalc, zanCalc.Kmk.DrCrMode);
            }
            if (calcType != CalcType.Balance)
            {
                throw AccExceptionFactory.CreateInvalidEnumException("CalcType");
            }
            return this.CalcTotalMoney(zanCalc, zanCalc.Kmk.DrCrMode);
        }

        private decimal CalcOccurMoney(BEZanCalc zanCalc, DrCrMode drCrMode)
        {
            // A credit-nature account has its sign flipped: Dr 1000 and Cr 300 give 700 for Dr and
            // -700 for Cr.
            decimal occurMoney = zanCalc.DrMoney - zanCalc.CrMoney;
            if (drCrMode == DrCrMode.Cr)
            {
                occurMoney = -occurMoney;
            }
            return occurMoney;
        }

        private decimal CalcTotalMoney(BEZanCalc zanCalc, DrCrMode drCrMode)
        {
            // For example, ZenZanMoney 500 plus an occurrence of 700 gives a balance of 1200.
            return zanCalc.ZenZanMoney + this.CalcOccurMoney(zanCalc, drCrMode);
        }
    }
}
