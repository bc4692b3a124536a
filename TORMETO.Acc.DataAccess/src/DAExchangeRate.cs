/*
 * Manages exchange rate tables, each an ExchangeRate header with child ExchangeRateEntry rows
 * holding a rate per foreign currency with month and start and end dates. Inserting writes the
 * header and then its entries. Updating deletes and reinserts the entries only when the header row
 * was found, and deleting removes the entries before the header. Select loads headers alone, while
 * SelectWrapper also fills each header's entry list.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// ExchangeRate のデータアクセスです。
    /// </summary>
    public class DAExchangeRate : DAAccBase
    {
        /// <summary>BatchInsert</summary>
        public List<BEExchangeRate> BatchInsert(List<BEExchangeRate> exchangeRateList, out int affectedCount)
        {
            // Each rate goes through InsertWrapper, which writes the header and then its entries.
            foreach (BEExchangeRate exchangeRate in exchangeRateList)
            {
                this.InsertWrapper(exchangeRate);
            }
            // The count is the number of rates in the list, not a row count from the database, and
            // entries are not included in it.
            affectedCount = exchangeRateList.Count;
            return exchangeRateList;
        }

        /// <summary>ChangeCode</summary>
        public BEExchangeRate ChangeCode(BEExchangeRate exchangeRate, ref int affectedCount)
        {
            // Only Code is written; the incoming affectedCount is overwritten.
            affectedCount = this.UpdateEntity("ExchangeRate", exchangeRate, "Code");
            return exchangeRate;
        }

        /// <summary>DeleteWrapper</summary>
        public void DeleteWrapper(BEExchangeRate exchangeRate)
        {
            // Entries are removed before the header so none outlives it.
            this.ExecuteNonQuery("DELETE FROM \"ExchangeRateEntry\" WHERE \"ExchangeRateId\" = @p0", exchangeRate.Id);
            this.ExecuteNonQuery("DELETE FROM \"ExchangeRate\" WHERE \"Id\" = @p0", exchangeRate.Id);
        }

        /// <summary>InsertWrapper</summary>
        public BEExchangeRate InsertWrapper(BEExchangeRate exchangeRate)
        {
            this.InsertEntity("ExchangeRate", exchangeRate, Columns);
            this.InsertEntries(exchangeRate);
            return exchangeRate;
        }

        /// <summary>Select</summary>
        public List<BEExchangeRate> Select(BEExchangeRateCondition exchangeRateCondition)
        {
            List<object> values = new List<object>();
            // Unlike SelectWrapper, this runs no entry queries and takes no row lock.
            return this.Query<BEExchangeRate>("SELECT * FROM \"ExchangeRate\"" + Where(exchangeRateCondition, values) + " ORDER BY \"Code\", \"Id\"", values.ToArray());
        }

        /// <summary>SelectContainsMasterCount</summary>
        public int SelectContainsMasterCount(int foreignCurrencyId)
        {
            // Counts rate tables, not entries: a table with three entries for the currency counts
            // once.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(DISTINCT \"ExchangeRateId\") FROM \"ExchangeRateEntry\" WHERE \"ForeignCurrencyId\" = @p0", foreignCurrencyId));
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEExchangeRateCondition exchangeRateCondition)
        {
            List<object> values = new List<object>();
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"ExchangeRate\"" + Where(exchangeRateCondition, values), values.ToArray()));
        }

        /// <summary>SelectWrapper</summary>
        public List<BEExchangeRate> SelectWrapper(BEExchangeRateCondition exchangeRateCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            List<BEExchangeRate> list = this.Query<BEExchangeRate>("SELECT * FROM \"ExchangeRate\"" + Where(exchangeRateCondition, values) + " ORDER BY \"Code\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
            foreach (BEExchangeRate exchangeRate in list)
            {
                // Entries sort by currency, then by PreviousPeriodRate descending, then by Month
                // and StartDate.
                exchangeRate.ExchangeRateEntryList = this.Query<BEExchangeRateEntry>(
                    "SELECT * FROM \"ExchangeRateEntry\" WHERE \"ExchangeRateId\" = @p0 ORDER BY \"ForeignCurrencyId\", \"PreviousPeriodRate\" DESC, \"Month\", \"StartDate\"", exchangeRate.Id);
            }
            return list;
        }

        /// <summary>SyncCache</summary>
        public void SyncCache()
        {
            // Runs a COUNT on ExchangeRate and discards the result; nothing is written.
            this.ExecuteScalar("SELECT COUNT(*) FROM \"ExchangeRate\"");
        }

        /// <summary>UpdateRefForeignCurrencyExchangeRate</summary>
        public void UpdateRefForeignCurrencyExchangeRate(int foreignCurrencyId)
        {
            // Deletes every entry for the currency across all rate tables; the headers remain.
            this.ExecuteNonQuery("DELETE FROM \"ExchangeRateEntry\" WHERE \"ForeignCurrencyId\" = @p0", foreignCurrencyId);
        }

        /// <summary>UpdateWrapper</summary>
        public BEExchangeRate UpdateWrapper(BEExchangeRate exchangeRate, ref int affectedCount)
        {
            affectedCount = this.UpdateEntity("ExchangeRate", exchangeRate, Columns);
            // Entries are replaced only when the header update matched a row; with 0 affected, the
            // stored entries are left alone.
            if (affectedCount > 0)
            {
                this.ExecuteNonQuery("DELETE FROM \"ExchangeRateEntry\" WHERE \"ExchangeRateId\" = @p0", exchangeRate.Id);
                this.InsertEntries(exchangeRate);
            }
            return exchangeRate;
        }

        #region private methods

        /// <summary>
        /// 書き込む列（Id 以外）
        /// </summary>
        private static readonly string[] Columns = new string[] { "Code", "Name", "Kana", "FormalName", "Unit" };

        /// <summary>
        /// 明細を為替レートの ID で追加する。
        /// </summary>
        private void InsertEntries(BEExchangeRate exchangeRate)
        {
            // A null list counts as empty, and each entry's ExchangeRateId is set on the caller's
            // object before it is inserted.
            foreach (BEExchangeRateEntry entry in exchangeRate.ExchangeRateEntryList ?? new List<BEExchangeRateEntry>())
            {
                entry.ExchangeRateId = exchangeRate.Id;
                this.InsertEntity("ExchangeRateEntry", entry, "ExchangeRateId", "ForeignCurrencyId", "PreviousPeriodRate", "Month", "Rate", "StartDate", "EndDate");
            }
        }

        /// <summary>
        /// 検索条件の WHERE 句を組み立てる。
        /// </summary>
        private static string Where(BEExchangeRateCondition condition, List<object> values)
        {
            // Only the Id can filter; a null condition or Id 0 means every rate.
            return condition != null && condition.Id != 0 ? " WHERE \"Id\" = " + Param(values, condition.Id) : string.Empty;
        }

        #endregion
    }
}
