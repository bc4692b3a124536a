/*
 * Stores account-code combination patterns as flat rows in CombinationKmkCode, one row per
 * (department, subsidiary account code, account) entry. Insert writes one row for each entry of a
 * pattern, and Delete removes all rows of a pattern's department. Select reads rows sorted by
 * department and regroups consecutive rows into one pattern per BuId.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// CombinationKmkPattern のデータアクセスです。
    /// </summary>
    public class DACombinationKmkPattern : DAAccBase
    {
        /// <summary>BatchInsert</summary>
        public List<BECombinationKmkPattern> BatchInsert(List<BECombinationKmkPattern> combinationKmkPatternList)
        {
            // Each pattern is inserted in turn, and the same list is returned unchanged.
            combinationKmkPatternList.ForEach(pattern => this.Insert(pattern));
            return combinationKmkPatternList;
        }

        /// <summary>Delete</summary>
        public void Delete(BECombinationKmkPattern combinationKmkPattern)
        {
            // Removes every entry of the pattern's BuId, whatever its EntryList holds.
            this.ExecuteNonQuery("DELETE FROM \"CombinationKmkCode\" WHERE \"BuId\" = @p0", combinationKmkPattern.BuId);
        }

        /// <summary>Insert</summary>
        public BECombinationKmkPattern Insert(BECombinationKmkPattern combinationKmkPattern)
        {
            // パターンは部門ごとの明細（子会社の科目コード → 勘定科目）の行
            foreach (BECombinationKmkPatternEntry entry in combinationKmkPattern.EntryList ?? new CombinationKmkPatternEntryCollection())
            {
                // One INSERT per entry; a null EntryList inserts nothing and still returns the
                // pattern.
                this.ExecuteNonQuery("INSERT INTO \"CombinationKmkCode\" (\"BuId\", \"SubsidiaryKmkCode\", \"KmkId\") VALUES (@p0, @p1, @p2)",
                    combinationKmkPattern.BuId, entry.SubsidiaryKmkCode, entry.KmkId);
            }
            return combinationKmkPattern;
        }

        /// <summary>Select</summary>
        public List<BECombinationKmkPattern> Select(BECombinationKmkPatternCondition combinationKmkPatternCondition, bool forUpdate = false)
        {
            List<BECombinationKmkPattern> patterns = new List<BECombinationKmkPattern>();
            // With a null condition, all is true and "@p0 OR ..." matches every row; the BuId
            // parameter of 0 then has no effect.
            bool all = combinationKmkPatternCondition == null;
            foreach (BECombinationKmkPatternEntryRow row in this.Query<BECombinationKmkPatternEntryRow>(
                "SELECT \"BuId\", \"SubsidiaryKmkCode\", \"KmkId\" FROM \"CombinationKmkCode\" WHERE @p0 OR \"BuId\" = @p1 ORDER BY \"BuId\", \"SubsidiaryKmkCode\"" + (forUpdate ? " FOR UPDATE" : string.Empty),
                all, all ? 0 : combinationKmkPatternCondition.BuId))
            {
                // Rows are sorted by BuId, so a new pattern starts whenever the department
                // changes. For example, rows (1, A), (1, B), (2, A) become two patterns with two
                // entries and one entry.
                if (patterns.Count == 0 || patterns[patterns.Count - 1].BuId != row.BuId)
                {
                    patterns.Add(new BECombinationKmkPattern(row.BuId));
                }
                // Entries stay in SubsidiaryKmkCode order, as the query returns them.
                patterns[patterns.Count - 1].EntryList.Add(new BECombinationKmkPatternEntry(row.SubsidiaryKmkCode, row.KmkId));
            }
            return patterns;
        }

        /// <summary>
        /// CombinationKmkCode の 1 行（部門 ID と明細）
        /// </summary>
        private class BECombinationKmkPatternEntryRow
        {
            public int BuId { get; set; }
            public string SubsidiaryKmkCode { get; set; }
            public int KmkId { get; set; }
        }
    }
}
