/*
 * Manages exchange patterns, each an ExchangePattern header holding Dr and Cr Kmk and Hojo, a
 * department and lock settings, plus child ExchangePatternEntry rows keyed by ExchangePatternId.
 * The Wrapper methods treat a header and its entries as one unit. Inserting writes the header and
 * then its entries; updating rewrites the header and then replaces every entry; deleting removes
 * the entries before the header; selecting loads each header's entries with one further query per
 * pattern. SelectContainMaster and UpdateRefMasterExchangePattern check for and clear references
 * to Kmk, Hojo and department masters.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// ExchangePattern のデータアクセスです。
    /// </summary>
    public class DAExchangePattern : DAAccBase
    {
        /// <summary>BatchInsertWrapper</summary>
        public List<BEExchangePattern> BatchInsertWrapper(List<BEExchangePattern> exchangePatternList)
        {
            // Each pattern goes through InsertWrapper, so its entries are written right after its
            // header.
            foreach (BEExchangePattern exchangePattern in exchangePatternList)
            {
                this.InsertWrapper(exchangePattern);
            }
            return exchangePatternList;
        }

        /// <summary>ChangeCode</summary>
        public BEExchangePattern ChangeCode(BEExchangePattern exchangePattern, out int affectedCount)
        {
            // Only the Code column is written; name, accounts and entries stay as they are.
            affectedCount = this.UpdateEntity("ExchangePattern", exchangePattern, "Code");
            return exchangePattern;
        }

        /// <summary>DeleteWrapper</summary>
        public void DeleteWrapper(BEExchangePattern exchangePattern)
        {
            // Entries go first so that none is left pointing at a pattern that no longer exists.
            this.ExecuteNonQuery("DELETE FROM \"ExchangePatternEntry\" WHERE \"ExchangePatternId\" = @p0", exchangePattern.Id);
            this.ExecuteNonQuery("DELETE FROM \"ExchangePattern\" WHERE \"Id\" = @p0", exchangePattern.Id);
        }

        /// <summary>InsertWrapper</summary>
        public BEExchangePattern InsertWrapper(BEExchangePattern exchangePattern)
        {
            // InsertEntries reads exchangePattern.Id after this call, so the entries are tied to
            // whatever Id the pattern carries at that point.
            this.InsertEntity("ExchangePattern", exchangePattern, Columns);
            this.InsertEntries(exchangePattern);
            return exchangePattern;
        }

        /// <summary>SelectContainMaster</summary>
        public bool SelectContainMaster(EntryItemType entryItemType, int masterId)
        {
            string sql;
            switch (entryItemType)
            {
                case EntryItemType.Kmk:
                    // For Kmk and Hojo, both the header's Dr and Cr columns and the entry rows are
                    // searched. LIMIT 1 applies to the whole UNION ALL, so at most one row comes
                    // back.
                    sql = "SELECT 1 FROM \"ExchangePattern\" WHERE @p0 IN (\"DrKmkId\", \"CrKmkId\") UNION ALL SELECT 1 FROM \"ExchangePatternEntry\" WHERE \"KmkId\" = @p0 LIMIT 1";
                    break;
                case EntryItemType.Hojo:
                    sql = "SELECT 1 FROM \"ExchangePattern\" WHERE @p0 IN (\"DrHojoId\", \"CrHojoId\") UNION ALL SELECT 1 FROM \"ExchangePatternEntry\" WHERE \"HojoId\" = @p0 LIMIT 1";
                    break;
                case EntryItemType.Bu:
                    // Departments appear only on the header, so entries are not searched.
                    sql = "SELECT 1 FROM \"ExchangePattern\" WHERE \"BuId\" = @p0 LIMIT 1";
                    break;
                default:
                    // Any other item type counts as unused, without running a query.
                    return false;
            }
            // ExecuteScalar gives null when the query returns no row, so any match yields true.
            return this.ExecuteScalar(sql, masterId) != null;
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEExchangePatternCondition exchangePatternCondition)
        {
            List<object> values = new List<object>();
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"ExchangePattern\"" + Where(exchangePatternCondition, values), values.ToArray()));
        }

        /// <summary>SelectWrapper</summary>
        public List<BEExchangePattern> SelectWrapper(BEExchangePatternCondition exchangePatternCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // Headers sort by Code, then by Id.
            List<BEExchangePattern> list = this.Query<BEExchangePattern>("SELECT * FROM \"ExchangePattern\"" + Where(exchangePatternCondition, values) + " ORDER BY \"Code\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
            foreach (BEExchangePattern exchangePattern in list)
            {
                // This is one extra query per pattern. NULLS FIRST puts an entry without a Hojo
                // ahead of entries with one for the same Kmk.
                exchangePattern.ExchangePatternEntryList = this.Query<BEExchangePatternEntry>(
                    "SELECT * FROM \"ExchangePatternEntry\" WHERE \"ExchangePatternId\" = @p0 ORDER BY \"KmkId\", \"HojoId\" NULLS FIRST", exchangePattern.Id);
            }
            return list;
        }

        /// <summary>UpdateRefMasterExchangePattern</summary>
        public void UpdateRefMasterExchangePattern(EntryItemType entryItemType, List<int> intList, bool forUpdate)
        {
            // Item types other than Kmk, Hojo and Bu change nothing.
            switch (entryItemType)
            {
                case EntryItemType.Kmk:
                    // 科目を外すときは、その科目の補助も外す
                    this.ExecuteNonQuery("UPDATE \"ExchangePattern\" SET \"DrKmkId\" = NULL, \"DrHojoId\" = NULL WHERE \"DrKmkId\" = ANY(@p0)", intList.ToArray());
                    this.ExecuteNonQuery("UPDATE \"ExchangePattern\" SET \"CrKmkId\" = NULL, \"CrHojoId\" = NULL WHERE \"CrKmkId\" = ANY(@p0)", intList.ToArray());
                    // Entries naming the Kmk are deleted outright rather than blanked.
                    this.ExecuteNonQuery("DELETE FROM \"ExchangePatternEntry\" WHERE \"KmkId\" = ANY(@p0)", intList.ToArray());
                    break;
                case EntryItemType.Hojo:
                    // Removing a Hojo blanks only the Hojo columns on the header, leaving its Kmk
                    // in place.
                    this.ExecuteNonQuery("UPDATE \"ExchangePattern\" SET \"DrHojoId\" = NULL WHERE \"DrHojoId\" = ANY(@p0)", intList.ToArray());
                    this.ExecuteNonQuery("UPDATE \"ExchangePattern\" SET \"CrHojoId\" = NULL WHERE \"CrHojoId\" = ANY(@p0)", intList.ToArray());
                    this.ExecuteNonQuery("DELETE FROM \"ExchangePatternEntry\" WHERE \"HojoId\" = ANY(@p0)", intList.ToArray());
                    break;
                case EntryItemType.Bu:
                    // Entries carry no department, so only the header's BuId is cleared.
                    this.ExecuteNonQuery("UPDATE \"ExchangePattern\" SET \"BuId\" = NULL WHERE \"BuId\" = ANY(@p0)", intList.ToArray());
                    break;
            }
        }

        /// <summary>UpdateWrapper</summary>
        public BEExchangePattern UpdateWrapper(BEExchangePattern exchangePattern, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("ExchangePattern", exchangePattern, Columns);
            // Entries are replaced only when the header update touched a row. With 0 affected, for
            // example an Id that no longer exists, the stored entries stay as they were.
            if (affectedCount > 0)
            {
                // All stored entries are deleted and the current list is reinserted, so an entry
                // dropped from the list disappears from the table.
                this.ExecuteNonQuery("DELETE FROM \"ExchangePatternEntry\" WHERE \"ExchangePatternId\" = @p0", exchangePattern.Id);
                this.InsertEntries(exchangePattern);
            }
            return exchangePattern;
        }

        #region private methods

        /// <summary>
        /// 書き込む列（? は 0 を NULL とする参照 ID）
        /// </summary>
        private static readonly string[] Columns = new string[]
        {
            "Code", "Name", "Kana", "?DrKmkId", "?DrHojoId", "?CrKmkId", "?CrHojoId", "?BuId", "BuOrderType", "KmkLockType", "BuLockType",
        };

        /// <summary>
        /// 明細をパターンの ID で追加する。
        /// </summary>
        private void InsertEntries(BEExchangePattern exchangePattern)
        {
            // A null entry list is treated as empty, so a pattern can be saved without entries.
            foreach (BEExchangePatternEntry entry in exchangePattern.ExchangePatternEntryList ?? new List<BEExchangePatternEntry>())
            {
                // The parent Id is set on the caller's own entry objects before each insert.
                entry.ExchangePatternId = exchangePattern.Id;
                this.InsertEntity("ExchangePatternEntry", entry, "ExchangePatternId", "?KmkId", "?HojoId");
            }
        }

        /// <summary>
        /// 検索条件の WHERE 句を組み立てる。
        /// </summary>
        private static string Where(BEExchangePatternCondition condition, List<object> values)
        {
            // Only the Id can filter; a null condition or Id 0 means every pattern.
            return condition != null && condition.Id != 0 ? " WHERE \"Id\" = " + Param(values, condition.Id) : string.Empty;
        }

        #endregion
    }
}
