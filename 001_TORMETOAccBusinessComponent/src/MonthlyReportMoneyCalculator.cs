/*
 * Computes the monthly report amount for one account/department pair in one column. Rows grouped
 * by period start date are re-keyed by KmkId and BuId so that each lookup is direct. Execute maps
 * the column to its period's DateFrom, finds the row, and calculates either the occurrence or the
 * balance. Under the occurrence calculation with monthly inventory on, beginning-inventory
 * accounts take the prior figure of their connection account, from this date's ZenZanMoney or from
 * the previous column's balance, and end-inventory accounts take a credit-side balance. The
 * container's company month ranges and past month ranges decide which month counts as the first
 * month.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 月次報告用の計算を行うクラス
    /// </summary>
    internal class MonthlyReportMoneyCalculator
    {
        /// <summary>
        /// Composite dictionary key made of the account ID and the department ID; two keys are
        /// equal only when both IDs match.
        /// </summary>
        private struct KmkBuUniqueKey
        {
            public int KmkId { get; set; }
            public int BuId { get; set; }

            public override bool Equals(object obj)
            {
                if (!(obj is KmkBuUniqueKey)) { return false; }
                KmkBuUniqueKey kmkBuUnique = (KmkBuUniqueKey)obj;
                return (this.KmkId == kmkBuUnique.KmkId && this.BuId == kmkBuUnique.BuId);
            }

            public override int GetHashCode()
            {
                // XOR hashing makes (1,2) and (2,1) collide, and any pair of equal IDs hash to 0;
                // Equals still tells such keys apart.
                return (this.KmkId.GetHashCode() ^ this.BuId.GetHashCode());
            }

            public static bool operator ==(KmkBuUniqueKey kmkBuUnique1, KmkBuUniqueKey kmkBuUnique2)
            {
                return (kmkBuUnique1.KmkId == kmkBuUnique2.KmkId && kmkBuUnique1.BuId == kmkBuUnique2.BuId);
            }

            public static bool operator !=(KmkBuUniqueKey kmkBuUnique1, KmkBuUniqueKey kmkBuUnique2)
            {
                return (kmkBuUnique1.KmkId != kmkBuUnique2.KmkId || kmkBuUnique1.BuId != kmkBuUnique2.BuId);
            }

            public override string ToString()
            {
                return string.Concat("KmkId=", KmkId.ToString(), " BuId=", BuId.ToString());
            }
        }

        /// <summary>
        /// Column number of the first column, counted from 1, compared with columnIndex + 1.
        /// </summary>
        private static int FirstColumnNumber = 1;
        /// <summary>
        /// Date, then (KmkId, BuId) to row; a missing date or pair means no data, and the lookups
        /// treat that as 0 or as a dummy row.
        /// </summary>
        private readonly Dictionary<IntDate, Dictionary<KmkBuUniqueKey, BEZanCalc>> m_ZanCalcDictionary;
        private readonly BEAccCondition m_Condition;
        private readonly List<BEMonthRange> m_MonthRangeList;
        private readonly List<BEPastMonthRange> m_PrevMonthRangeList;
        private readonly List<PeriodDate> m_IntervalList;
        /// <summary>
        /// Accounts whose occurrence amount is replaced by the prior balance of their connection
        /// account, keyed by account Id.
        /// </summary>
        private readonly Dictionary<int, BEKmk> m_InventoryBeginningKmkDictionary;
        /// <summary>
        /// Accounts whose amount is replaced by a credit-side balance, keyed by account Id.
        /// </summary>
        private readonly Dictionary<int, BEKmk> m_InventoryEndKmkDictionary;

        /// <summary>
        /// The container must already hold XComp and the account collection; intervals and month
        /// ranges are copied.
        /// </summary>
        public MonthlyReportMoneyCalculator(IReadOnlyDictionary<IntDate, List<BEZanCalc>> zanCalcDict, BEAccCondition condition, MonthlyCalcRelationMasterContainerBase masterContainer, IEnumerable<PeriodDate> intervalList)
        {
            this.m_ZanCalcDictionary = CreateZanCalcDictionary(zanCalcDict);
            this.m_Condition = condition;
            this.m_MonthRangeList = new List<BEMonthRange>(masterContainer.XComp.MonthRanges);
            this.m_PrevMonthRangeList = new List<BEPastMonthRange>();
            this.m_IntervalList = new List<PeriodDate>(intervalList);
            this.m_InventoryBeginningKmkDictionary = GetInventoryBeginningKmkDictionary(masterContainer.KmkCollection);
            this.m_InventoryEndKmkDictionary = GetInventoryEndKmkDictionary(masterContainer.KmkCollection);
            // Past month ranges are copied only when some source exists; otherwise the list stays
            // empty and IsBeginningMonth checks only the company months.
            if (masterContainer.ExistsPastmonthRangeCollection())
            {
                this.m_PrevMonthRangeList.AddRange(masterContainer.PastMonthRangeCollection);
            }
        }

        private Dictionary<IntDate, Dictionary<KmkBuUniqueKey, BEZanCalc>> CreateZanCalcDictionary(IReadOnlyDictionary<IntDate, List<BEZanCalc>> zanCalcDict)
        {
            Dictionary<IntDate, Dictionary<KmkBuUniqueKey, BEZanCalc>> zanCalcDictionary = new Dictionary<IntDate, Dictionary<KmkBuUniqueKey, BEZanCalc>>();
            foreach(KeyValuePair<IntDate, List<BEZanCalc>> current in zanCalcDict)
            {
                // ToDictionary throws when two rows of the same date share the same KmkId and
                // BuId.
                zanCalcDictionary.Add(current.Key, current.Value.ToDictionary((BEZanCalc zanCalc) => new KmkBuUniqueKey { KmkId = zanCalc.KmkId, BuId = zanCalc.BuId }));
            }
            return zanCalcDictionary;
        }

        private Dictionary<int, BEKmk> GetInventoryBeginningKmkDictionary(IEnumerable<BEKmk> kmkCollection)
        {
            // Each account is tested against the full collection, and duplicate account Ids among
            // the matches would make ToDictionary throw.
            return kmkCollection.Where((BEKmk kmk) => MonthlyReportTool.RequiresReplaceBeginningInventoryKmk(kmkCollection, kmk)).ToDictionary((BEKmk kmk) => kmk.Id);
        }

        private Dictionary<int, BEKmk> GetInventoryEndKmkDictionary(IEnumerable<BEKmk> kmkCollection)
        {
            return kmkCollection.Where((BEKmk kmk) => MonthlyReportTool.RequiresReplaceEndInventoryKmk(kmkCollection, kmk)).ToDictionary((BEKmk kmk) => kmk.Id);
        }

        public decimal Execute(int columnIndex, int targetKmkId, int targetBuId)
        {
            // Returns 0 when there is nothing to read, before columnIndex is checked.
            if (this.m_IntervalList.Count == 0 || this.m_ZanCalcDictionary.Count == 0)
            {
                return 0m;
            }
            IntDate dateFrom = GetDateFrom(columnIndex);
            BEZanCalc zanCalc = GetZanCalc(GetZanCalcDictionaryByKmkBu(dateFrom), targetKmkId, targetBuId);
            if (zanCalc == null)
            {
                return 0m;
            }
            return CalcMoney(zanCalc, dateFrom, columnIndex);
        }

        private IntDate GetDateFrom(int columnIndex)
        {
            // Only too-large indexes are checked here; a negative index throws from the list
            // indexer.
            if (this.m_IntervalList.Count <= columnIndex)
            {
                throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
            }
            return this.m_IntervalList[columnIndex].DateFrom;
        }

        private Dictionary<KmkBuUniqueKey, BEZanCalc> GetZanCalcDictionaryByKmkBu(IntDate fromDate)
        {
            Dictionary<KmkBuUniqueKey, BEZanCalc> result = null;
            this.m_ZanCalcDictionary.TryGetValue(fromDate, out result);
            return result;
        }

        private BEZanCalc GetZanCalc(Dictionary<KmkBuUniqueKey, BEZanCalc> zanCalcDict, int targetKmkId, int targetBuId)
        {
            BEZanCalc bEZanCalc = null;
            if (zanCalcDict != null)
            {
                zanCalcDict.TryGetValue(new KmkBuUniqueKey { KmkId = targetKmkId, BuId = targetBuId }, out bEZanCalc);
            }
            // A beginning-inventory account with no row still gets a row, so the replacement logic
            // can run for it.
            if (RequiresCreateDummyZanCalc(bEZanCalc, targetKmkId))
            {
                bEZanCalc = CreateDummyZanClac(targetKmkId, targetBuId);
            }
            return bEZanCalc;
        }

        private bool RequiresCreateDummyZanCalc(BEZanCalc zanCalc, int kmkId)
        {
            return zanCalc == null && this.m_InventoryBeginningKmkDictionary.ContainsKey(kmkId);
        }

        private BEZanCalc CreateDummyZanClac(int kmkId, int buId)
        {
            BEKmk kmk;
            if (!this.m_InventoryBeginningKmkDictionary.TryGetValue(kmkId, out kmk))
            {
                throw AccExceptionFactory.CreateKeyNotFoundException("kmkId");
            }
            // The dummy row carries only the account and the department; its amounts are whatever
            // BEZanCalc defaults to.
            return new BEZanCalc
            {
                Kmk = kmk,
                BuId = buId
            };
        }

        private decimal CalcMoney(BEZanCalc zanCalc, IntDate fromDate, int columnIndex)
        {
            CalcType calcType = this.m_Condition.CalcType;
            // The inventory replacements apply only on this Occur path; Balance always uses
            // ZenZanMoney plus the plain occurrence.
            if (calcType == CalcType.Occur)
            {
                return CalcOccurMoney(zanCalc, fromDate, columnIndex);
            }
            // Only Occur (period movement) and Balance (running balance) are handled; any other
            // CalcType throws.
            if (calcType != CalcType.Balance)
            {
                throw AccExceptionFactory.CreateInvalidEnumException("集計金額");
            }
            return CalcTotalMoney(zanCalc, zanCalc.Kmk.DrCrMode);
        }

        private decimal CalcTotalMoney(BEZanCalc zanCalc, DrCrMode drCrMode)
        {
            return zanCalc.ZenZanMoney + this.CalcOccurMoney(zanCalc, drCrMode);
        }

        private decimal CalcOccurMoney(BEZanCalc zanCalc, DrCrMode drCrMode)
        {
            decimal occurMoney = zanCalc.DrMoney - zanCalc.CrMoney;
            if (drCrMode == DrCrMode.Cr)
            {
                occurMoney = -occurMoney;
            }
            return occurMoney;
        }

        private decimal CalcOccurMoney(BEZanCalc zanCalc, IntDate dateFrom, int columnIndex)
        {
            // Without monthly inventory every account uses the plain signed occurrence.
            if (!this.m_Condition.OtherCondition.IsMonthlyInventory)
            {
                return CalcOccurMoney(zanCalc, zanCalc.Kmk.DrCrMode);
            }
            // The beginning-inventory check comes before the end-inventory check, so an account in
            // both dictionaries is treated as beginning inventory.
            if (this.m_InventoryBeginningKmkDictionary.ContainsKey(zanCalc.Kmk.Id))
            {
                return ReplaceBeginningInventoryMoney(columnIndex, dateFrom, zanCalc);
            }
            if (this.m_InventoryEndKmkDictionary.ContainsKey(zanCalc.Kmk.Id))
            {
                return ReplaceEndBeginningInventoryMoney(zanCalc);
            }
            return CalcOccurMoney(zanCalc, zanCalc.Kmk.DrCrMode);
        }

        private decimal ReplaceBeginningInventoryMoney(int columnIndex, IntDate dateFrom, BEZanCalc beginningInventoryZanCalc)
        {
            // columnIndex 0 gives 0 + 1 == 1, the first column; every other index uses the
            // previous column.
            if (columnIndex + 1 == FirstColumnNumber)
            {
                return ReplaceBeginningInventoryFirstColumnMoney(dateFrom, beginningInventoryZanCalc);
            }
            return ReplaceBeginningInventorySecondColumnOrLaterMoney(columnIndex, beginningInventoryZanCalc);
        }

        private decimal ReplaceBeginningInventoryFirstColumnMoney(IntDate dateFrom, BEZanCalc beginningInventoryZanCalc)
        {
            // In the first month of the term, the beginning-inventory account's own Dr minus Cr is
            // used, with no credit sign flip.
            if (IsBeginningMonth(dateFrom))
            {
                return CalcOccurMoney(beginningInventoryZanCalc, DrCrMode.Dr);
            }
            return ReplaceBeginningInventoryFirstColumnNotBeginningMonthMoney(dateFrom, beginningInventoryZanCalc);
        }

        private bool IsBeginningMonth(IntDate dateFrom)
        {
            // 会社月度のうち最初の月か、過年度月度のうち最初の月か
            int firstOrderNumber = m_MonthRangeList.FindAll(monthRange => monthRange.State).Min(monthRange => monthRange.OrderNumber);
            // The company month with the smallest OrderNumber among the ranges whose State is true
            // is compared with the month that contains dateFrom; Min throws if no range has State
            // true.
            if (m_MonthRangeList.Find(monthRange => monthRange.OrderNumber == firstOrderNumber).Month == MonthRangeTool.GetContainMonth(this.m_MonthRangeList, dateFrom))
            {
                return true;
            }
            if (this.m_PrevMonthRangeList.Count > 0)
            {
                firstOrderNumber = this.m_PrevMonthRangeList.FindAll(monthRange => monthRange.State).Min(monthRange => monthRange.OrderNumber);
                // Past ranges are compared with dateFrom.Month directly, not through
                // MonthRangeTool.
                if (m_PrevMonthRangeList.Find(monthRange => monthRange.OrderNumber == firstOrderNumber).Month == dateFrom.Month)
                {
                    return true;
                }
            }
            return false;
        }

        private decimal ReplaceBeginningInventoryFirstColumnNotBeginningMonthMoney(IntDate dateFrom, BEZanCalc beginningInventoryZanCalc)
        {
            Dictionary<KmkBuUniqueKey, BEZanCalc> zanCalcDictionaryByKmkBu = GetZanCalcDictionaryByKmkBu(dateFrom);
            if (zanCalcDictionaryByKmkBu == null)
            {
                return 0m;
            }
            // Looks up the connection account's row for the same department on the same date;
            // GetZanCalc can again create a dummy row if that account is itself beginning
            // inventory.
            BEZanCalc zanCalc = GetZanCalc(zanCalcDictionaryByKmkBu, beginningInventoryZanCalc.Kmk.ConnectionKmkId, beginningInventoryZanCalc.BuId);
            if (zanCalc == null)
            {
                return 0m;
            }
            // In the first column outside the beginning month, the opening figure is the
            // connection account's ZenZanMoney.
            return zanCalc.ZenZanMoney;
        }

        private decimal ReplaceBeginningInventorySecondColumnOrLaterMoney(int columnIndex, BEZanCalc beginningInventoryZanCalc)
        {
            // Reads the previous column's period: column 2 (index 1) uses the DateFrom of index 0.
            Dictionary<KmkBuUniqueKey, BEZanCalc> zanCalcDictionaryByKmkBu = GetZanCalcDictionaryByKmkBu(GetDateFrom(columnIndex - 1));
            if (zanCalcDictionaryByKmkBu == null)
            {
                return 0m;
            }
            BEZanCalc zanCalc = GetZanCalc(zanCalcDictionaryByKmkBu, beginningInventoryZanCalc.Kmk.ConnectionKmkId, beginningInventoryZanCalc.BuId);
            if (zanCalc == null)
            {
                return 0m;
            }
            // Credit-side balance of the connection account in the previous column: ZenZanMoney
            // 500, Dr 200 and Cr 50 give 500 - 150 = 350.
            return CalcTotalMoney(zanCalc, DrCrMode.Cr);
        }

        /// <summary>
        /// ZenZanMoney 800, Dr 300 and Cr 100 give 800 - 200 = 600.
        /// </summary>
        private decimal ReplaceEndBeginningInventoryMoney(BEZanCalc zanCalc)
        {
            // 月次棚の終了科目の場合は、貸借が逆転しているもの
            return CalcTotalMoney(zanCalc, DrCrMode.Cr);
        }
    }
}
