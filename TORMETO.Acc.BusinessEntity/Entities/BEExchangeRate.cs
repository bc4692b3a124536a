/*
 * An exchange rate master with its rate entries, plus helpers that order the entries and group
 * them by currency. GetEntryDictBasedForeignCurrencyId first sorts ExchangeRateEntryList in place
 * with SortExchangeRateEntry. That sort ranks each entry's month through GetMonthOrder against
 * either the current or the past month ranges. The sorted list is then split into one list per
 * ForeignCurrencyId. RemoveRateZeroEntry drops entries whose Rate is 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEExchangeRate です。</summary>
    [Serializable]
    public class BEExchangeRate : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName
    {
        #region コンストラクタ

        public BEExchangeRate()
        {
        }

        #endregion

        #region プロパティ

        public string Code { get; set; }
        public List<BEExchangeRateEntry> ExchangeRateEntryList { get; set; } = new List<BEExchangeRateEntry>();
        public string FormalName { get; set; }
        public int Id { get; set; }
        public string Kana { get; set; }
        public string Name { get; set; }
        public ExchangeRateUnit Unit { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// Because sorting comes first, each per-currency list keeps the sorted order. The call
        /// also reorders ExchangeRateEntryList itself.
        /// </summary>
        public Dictionary<int, List<BEExchangeRateEntry>> GetEntryDictBasedForeignCurrencyId(List<BEMonthRange> listBEMonthRange, List<BEPastMonthRange> listBEPastMonthRange)
        {
            // 並べた明細を外貨ごとに分ける
            this.SortExchangeRateEntry(listBEMonthRange, listBEPastMonthRange);
            Dictionary<int, List<BEExchangeRateEntry>> entryDict = new Dictionary<int, List<BEExchangeRateEntry>>();
            foreach (BEExchangeRateEntry entry in this.ExchangeRateEntryList)
            {
                List<BEExchangeRateEntry> entryList;
                // TryGetValue with an add on a miss creates each currency's list only once, the
                // first time that currency appears.
                if (!entryDict.TryGetValue(entry.ForeignCurrencyId, out entryList))
                {
                    entryList = new List<BEExchangeRateEntry>();
                    entryDict.Add(entry.ForeignCurrencyId, entryList);
                }
                entryList.Add(entry);
            }
            return entryDict;
        }

        public void RemoveRateZeroEntry()
        {
            // レート 0 は未入力として登録しない
            if (this.ExchangeRateEntryList != null)
            {
                // Removes every entry whose Rate is 0, past period entries included. A null list
                // is left as null.
                this.ExchangeRateEntryList.RemoveAll(entry => entry.Rate == 0);
            }
        }

        public void SortExchangeRateEntry(List<BEMonthRange> listBEMonthRange, List<BEPastMonthRange> listBEPastMonthRange)
        {
            // 外貨ごとに、前期のレートを先に、会計期間の月の順（期間のレートは開始日の順）に並べる
            if (this.ExchangeRateEntryList == null)
            {
                // A null list becomes an empty list, so a grouping call that follows returns an
                // empty dictionary.
                this.ExchangeRateEntryList = new List<BEExchangeRateEntry>();
            }
            // The keys are ForeignCurrencyId ascending, then PreviousPeriodRate with true before
            // false, then month position, then StartDate. OrderBy is stable, so entries equal on
            // all keys keep their earlier order.
            List<BEExchangeRateEntry> sorted = this.ExchangeRateEntryList
                .OrderBy(entry => entry.ForeignCurrencyId)
                .ThenByDescending(entry => entry.PreviousPeriodRate)
                .ThenBy(entry => GetMonthOrder(entry, listBEMonthRange, listBEPastMonthRange))
                .ThenBy(entry => entry.StartDate)
                .ToList();
            // ToList has already materialized the sorted entries, so clearing does not empty them.
            // The same list object is kept for anyone holding a reference to it.
            this.ExchangeRateEntryList.Clear();
            this.ExchangeRateEntryList.AddRange(sorted);
        }

        /// <summary>
        /// 明細の月の会計期間での順番を返す（月度範囲にない月は暦の月の順で後ろに置く）。
        /// </summary>
        private static int GetMonthOrder(BEExchangeRateEntry entry, List<BEMonthRange> listBEMonthRange, List<BEPastMonthRange> listBEPastMonthRange)
        {
            // Past period entries are looked up in the past month ranges and all others in the
            // current ones. The cast to IEnumerable<BEMonthRange> works through covariance, and a
            // null list counts as empty.
            IEnumerable<BEMonthRange> ranges = entry.PreviousPeriodRate
                ? (IEnumerable<BEMonthRange>)(listBEPastMonthRange ?? new List<BEPastMonthRange>())
                : (listBEMonthRange ?? new List<BEMonthRange>());
            int index = 0;
            foreach (BEMonthRange range in ranges)
            {
                if (range.Month == entry.Month)
                {
                    // The first range with the same Month wins, so a month listed twice takes its
                    // earlier position.
                    return index;
                }
                index++;
            }
            // Unmatched months sort after every matched index. For Month 4, the key is
            // int.MaxValue / 2 + 4 = 1073741827, far above any list index.
            return int.MaxValue / 2 + entry.Month;
        }

        #endregion
    }
}
