/*
 * Stores allocation patterns across three tables: a header in AllocationPattern, its sources in
 * AllocationSource, and each source's destinations in AllocationDestination, which also carries
 * the pattern Id. Inserts write the header, then InsertSources writes each source followed by its
 * destinations. Updates rewrite the header and replace every source and destination, and deletes
 * remove destinations, then sources, then the header. Select returns headers alone, while
 * SelectWrapper also attaches sources and destinations loaded with one query per table. The
 * remaining methods find, remove or clear uses of Kmk, Hojo, Bu, allocation bases and calculated
 * items.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// AllocationPattern のデータアクセスです。
    /// </summary>
    public class DAAllocationPattern : DAAccBase
    {
        #region constants

        /// <summary>配賦パターンの見出しの列（ID を除く。参照 ID の 0 は NULL）</summary>
        private static readonly string[] s_Columns = new string[]
        {
            "Code", "Name", "Kana", "AllocationMode", "AllocationBasis", "?AllocationBasisId", "?AllocationCalculatedItemId", "?KmkId", "GroupType", "PaperType",
        };

        #endregion

        #region public methods

        /// <summary>配賦パターンを配賦元・配賦先と一緒に一括登録します。</summary>
        public List<BEAllocationPattern> BatchInsertWrapper(List<BEAllocationPattern> allocationPatternList)
        {
            // For each pattern, the header is written before its sources, because InsertSources
            // takes pattern.Id.
            foreach (BEAllocationPattern pattern in allocationPatternList)
            {
                this.InsertEntity("AllocationPattern", pattern, s_Columns);
                this.InsertSources(pattern);
            }
            return allocationPatternList;
        }

        /// <summary>配賦パターンのコードを変更します。</summary>
        public BEAllocationPattern ChangeCode(BEAllocationPattern allocationPattern, out int affectedCount)
        {
            // Only Code is written, and affectedCount is what UpdateEntity returns.
            affectedCount = this.UpdateEntity("AllocationPattern", allocationPattern, "Code");
            return allocationPattern;
        }

        /// <summary>配賦先のない配賦元（部門配賦基準のパターンを除く）と、配賦元のなくなった配賦パターンを削除します。</summary>
        public void DeleteNotExistsEntryPattern()
        {
            // A source with no destinations is deleted unless its pattern's AllocationBasis is
            // BuAllocationBasis. A source whose pattern row is missing is also kept, because its
            // EXISTS test fails.
            this.ExecuteNonQuery("DELETE FROM \"AllocationSource\" s WHERE NOT EXISTS (SELECT 1 FROM \"AllocationDestination\" d WHERE d.\"AllocationSourceId\" = s.\"Id\") " +
                "AND EXISTS (SELECT 1 FROM \"AllocationPattern\" p WHERE p.\"Id\" = s.\"AllocationPatternId\" AND p.\"AllocationBasis\" <> @p0)", AllocationBasis.BuAllocationBasis);
            // This runs second, so patterns emptied by the first statement are removed too. A
            // pattern still named by JournalAllocation.AllocationId is kept even when it has no
            // sources.
            this.ExecuteNonQuery("DELETE FROM \"AllocationPattern\" p WHERE NOT EXISTS (SELECT 1 FROM \"AllocationSource\" s WHERE s.\"AllocationPatternId\" = p.\"Id\") " +
                "AND NOT EXISTS (SELECT 1 FROM \"JournalAllocation\" j WHERE j.\"AllocationId\" = p.\"Id\")");
        }

        /// <summary>配賦パターンを配賦元・配賦先と一緒に削除します。</summary>
        public void DeleteWrapper(BEAllocationPattern allocationPattern)
        {
            // Destinations and sources are removed before the header row.
            this.DeleteSources(allocationPattern.Id);
            this.ExecuteNonQuery("DELETE FROM \"AllocationPattern\" WHERE \"Id\" = @p0", allocationPattern.Id);
        }

        /// <summary>配賦パターンの見出し（配賦元なし）を取得します。</summary>
        public List<BEAllocationPattern> Select(BEAllocationPatternCondition allocationPatternCondition)
        {
            // AllocationSourceList is not filled here; SelectWrapper or SelectEntrySimpleWrapper
            // attaches it.
            return this.SelectHeaders(allocationPatternCondition, false);
        }

        /// <summary>配賦パターンが貸借区分「貸借」の科目を使っているかどうかを返します。</summary>
        public bool SelectContainsCRKmk()
        {
            // The search starts from Kmk. It is true when any Kmk with DrCrMode Both is used by a
            // pattern header, a source or a destination.
            return this.ExecuteScalar("SELECT 1 FROM \"Kmk\" k WHERE k.\"DrCrMode\" = @p0 AND (EXISTS (SELECT 1 FROM \"AllocationPattern\" p WHERE p.\"KmkId\" = k.\"Id\") " +
                "OR EXISTS (SELECT 1 FROM \"AllocationSource\" s WHERE s.\"KmkId\" = k.\"Id\") OR EXISTS (SELECT 1 FROM \"AllocationDestination\" d WHERE d.\"KmkId\" = k.\"Id\")) LIMIT 1", DrCrMode.Both) != null;
        }

        /// <summary>配賦パターンが科目・補助・部門・配賦基準・実績計算項目を使っているかどうかを返します（isOnlySource なら科目・補助・部門は配賦元だけを見ます）。</summary>
        public bool SelectContainsMaster(EntryItemType entryItemType, int masterId, bool forUpdate)
        {
            string column;
            // Kmk, Hojo and Bu share one query built from the chosen column name. References to
            // bases and calculated items sit only on the header and are answered directly. Any
            // other type returns false.
            switch (entryItemType)
            {
                case EntryItemType.Kmk:
                    column = "KmkId";
                    break;
                case EntryItemType.Hojo:
                    column = "HojoId";
                    break;
                case EntryItemType.Bu:
                    column = "BuId";
                    break;
                case EntryItemType.AllocationBasis:
                    return this.ExecuteScalar("SELECT 1 FROM \"AllocationPattern\" WHERE \"AllocationBasisId\" = @p0 LIMIT 1", masterId) != null;
                case EntryItemType.AllocationCalculatedItem:
                    return this.ExecuteScalar("SELECT 1 FROM \"AllocationPattern\" WHERE \"AllocationCalculatedItemId\" = @p0 LIMIT 1", masterId) != null;
                default:
                    return false;
            }
            // column only ever holds one of the three literals set above.
            string sql = "SELECT 1 FROM \"AllocationSource\" WHERE \"" + column + "\" = @p0";
            // When forUpdate is true, only sources are checked. When it is false, destinations are
            // checked as well, and for Kmk the header's KmkId too. Example: a Kmk 5 used only in a
            // destination gives false with forUpdate and true without it.
            if (!forUpdate)
            {
                sql += " UNION ALL SELECT 1 FROM \"AllocationDestination\" WHERE \"" + column + "\" = @p0";
                if (column == "KmkId")
                {
                    sql += " UNION ALL SELECT 1 FROM \"AllocationPattern\" WHERE \"KmkId\" = @p0";
                }
            }
            // LIMIT 1 applies to the whole UNION ALL, so the search stops at the first hit in any
            // branch.
            return this.ExecuteScalar(sql + " LIMIT 1", masterId) != null;
        }

        /// <summary>条件に合う配賦パターンの件数を返します。</summary>
        public int SelectCount(BEAllocationPatternCondition allocationPatternCondition)
        {
            List<object> values = new List<object>();
            // Filter fills values before values.ToArray() is evaluated, because C# evaluates
            // arguments left to right.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"AllocationPattern\"" + Where(Filter(allocationPatternCondition, values)), values.ToArray()));
        }

        /// <summary>配賦パターンに配賦元・配賦先を付けます。</summary>
        public void SelectEntrySimpleWrapper(List<BEAllocationPattern> allocationPatternList)
        {
            // Empty input returns before any query runs, so the patterns' lists are left as they
            // were.
            if (allocationPatternList.Count == 0)
            {
                return;
            }
            int[] ids = allocationPatternList.ConvertAll(pattern => pattern.Id).ToArray();
            // Sources are ordered by Id, and destinations by source and then line number. FindAll
            // keeps that order in every list.
            List<BEAllocationSource> sources = this.Query<BEAllocationSource>("SELECT * FROM \"AllocationSource\" WHERE \"AllocationPatternId\" = ANY(@p0) ORDER BY \"Id\"", ids);
            List<BEAllocationDestination> destinations = this.Query<BEAllocationDestination>("SELECT * FROM \"AllocationDestination\" WHERE \"AllocationPatternId\" = ANY(@p0) ORDER BY \"AllocationSourceId\", \"LineNumber\"", ids);
            // Destinations are linked to sources before sources are assigned to patterns. Every
            // source and pattern ends up with a list, possibly an empty one.
            sources.ForEach(source => source.AllocationDestinationList = destinations.FindAll(destination => destination.AllocationSourceId == source.Id));
            allocationPatternList.ForEach(pattern => pattern.AllocationSourceList = sources.FindAll(source => source.AllocationPatternId == pattern.Id));
        }

        /// <summary>条件（ID）に合う配賦パターンをコードの順に、配賦元・配賦先を付けて取得します。</summary>
        public List<BEAllocationPattern> SelectWrapper(BEAllocationPatternCondition allocationPatternCondition, bool forUpdate = false)
        {
            // The forUpdate lock covers only the header rows; the child rows are read without FOR
            // UPDATE.
            List<BEAllocationPattern> list = this.SelectHeaders(allocationPatternCondition, forUpdate);
            this.SelectEntrySimpleWrapper(list);
            return list;
        }

        /// <summary>配賦基準を使う配賦パターンを手入力（配賦基準の参照なし）にします。</summary>
        public void UpdateRefAllocationBasisAllocation(List<int> intList)
        {
            // Only the headers change; sources and destinations keep their Kmk, Bu and Hojo
            // values.
            this.ExecuteNonQuery("UPDATE \"AllocationPattern\" SET \"AllocationBasis\" = @p0, \"AllocationBasisId\" = NULL, \"UpdateTime\" = now() WHERE \"AllocationBasisId\" = ANY(@p1)", AllocationBasis.Manual, intList.ToArray());
        }

        /// <summary>実績計算項目を使う配賦パターンを手入力（実績計算項目の参照なし）にします。</summary>
        public void UpdateRefAllocationCalculatedItemAllocation(List<int> intList)
        {
            // Rows are matched by the calculated-item Id they use. AllocationBasisId and KmkId are
            // kept.
            this.ExecuteNonQuery("UPDATE \"AllocationPattern\" SET \"AllocationBasis\" = @p0, \"AllocationCalculatedItemId\" = NULL, \"UpdateTime\" = now() WHERE \"AllocationCalculatedItemId\" = ANY(@p1)", AllocationBasis.Manual, intList.ToArray());
        }

        /// <summary>部門の配賦元・配賦先を削除します（denial なら部門以外の配賦元・配賦先を削除します）。</summary>
        public void UpdateRefBuAllocation(int id, bool forUpdate)
        {
            // When forUpdate is true, the match picks every row whose BuId differs from id, with a
            // null BuId counting as 0. When it is false, it picks only rows of that Bu.
            string match = forUpdate ? "COALESCE(\"BuId\", 0) <> @p0" : "\"BuId\" = @p0";
            // A destination is deleted when it matches itself or when its source matches. This
            // runs before the source delete because the subquery needs those source rows. Example:
            // id 2, forUpdate false, a source with BuId 2 and destinations with BuId 6: the
            // destinations go through their source, then the source goes.
            this.ExecuteNonQuery("DELETE FROM \"AllocationDestination\" WHERE " + match + " OR \"AllocationSourceId\" IN (SELECT \"Id\" FROM \"AllocationSource\" WHERE " + match + ")", id);
            this.ExecuteNonQuery("DELETE FROM \"AllocationSource\" WHERE " + match, id);
        }

        /// <summary>補助の配賦元・配賦先を削除します。</summary>
        public void UpdateRefHojoAllocation(List<int> intList)
        {
            // Hojo references exist only on sources and destinations, so no header change follows.
            this.DeleteRefEntries("HojoId", intList);
        }

        /// <summary>科目の配賦元・配賦先を削除し、科目実績配賦の科目を使う配賦パターンを手入力にします。</summary>
        public void UpdateRefKmkAllocation(List<int> intList)
        {
            this.DeleteRefEntries("KmkId", intList);
            // After the child rows are removed, headers that pointed at the listed Kmk switch to
            // Manual with KmkId cleared.
            this.ExecuteNonQuery("UPDATE \"AllocationPattern\" SET \"AllocationBasis\" = @p0, \"KmkId\" = NULL, \"UpdateTime\" = now() WHERE \"KmkId\" = ANY(@p1)", AllocationBasis.Manual, intList.ToArray());
        }

        /// <summary>配賦パターンを更新し、配賦元・配賦先を入れ替えます。</summary>
        public BEAllocationPattern UpdateWrapper(BEAllocationPattern allocationPattern, out int affectedCount)
        {
            // affectedCount reflects the header only. Sources and destinations are replaced
            // whatever it returns.
            affectedCount = this.UpdateEntity("AllocationPattern", allocationPattern, s_Columns);
            this.DeleteSources(allocationPattern.Id);
            // Sources are written as new rows, because InsertSources resets their Id. Destination
            // line numbers are kept as given.
            this.InsertSources(allocationPattern);
            return allocationPattern;
        }

        #endregion

        #region private methods

        /// <summary>ID の条件を返します。</summary>
        private static List<string> Filter(BEAllocationPatternCondition condition, List<object> values)
        {
            List<string> where = new List<string>();
            // Id 0 means no filter, so a null condition or an Id of 0 selects every pattern.
            if (condition != null && condition.Id != 0)
            {
                where.Add(Compare("Id", WhereQueryOperator.Equal, values, condition.Id));
            }
            return where;
        }

        /// <summary>配賦パターンの見出しをコードの順に取得します。</summary>
        private List<BEAllocationPattern> SelectHeaders(BEAllocationPatternCondition condition, bool forUpdate)
        {
            List<object> values = new List<object>();
            // FOR UPDATE, when requested, locks the header rows returned here.
            return this.Query<BEAllocationPattern>("SELECT * FROM \"AllocationPattern\"" + Where(Filter(condition, values)) + " ORDER BY \"Code\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>配賦元と配賦先を登録します（配賦先の行番号はエンティティのまま）。</summary>
        private void InsertSources(BEAllocationPattern pattern)
        {
            foreach (BEAllocationSource source in pattern.AllocationSourceList)
            {
                // source.Id is set to 0 before the insert, and each destination then reads
                // source.Id. That is why destinations are written only after their source.
                source.Id = 0;
                source.AllocationPatternId = pattern.Id;
                this.InsertEntity("AllocationSource", source, "AllocationPatternId", "?BuId", "KmkId", "?HojoId");
                foreach (BEAllocationDestination destination in source.AllocationDestinationList)
                {
                    destination.AllocationPatternId = pattern.Id;
                    destination.AllocationSourceId = source.Id;
                    // LineNumber comes from the entity unchanged, unlike the entries of the other
                    // tables, which are renumbered from 1.
                    this.InsertEntity("AllocationDestination", destination, "AllocationPatternId", "AllocationSourceId", "?BuId", "KmkId", "?HojoId", "LineNumber", "Ratio");
                }
            }
        }

        /// <summary>配賦パターンの配賦先と配賦元を削除します。</summary>
        private void DeleteSources(int patternId)
        {
            // Destinations go first because they point at sources through AllocationSourceId.
            this.ExecuteNonQuery("DELETE FROM \"AllocationDestination\" WHERE \"AllocationPatternId\" = @p0", patternId);
            this.ExecuteNonQuery("DELETE FROM \"AllocationSource\" WHERE \"AllocationPatternId\" = @p0", patternId);
        }

        /// <summary>列の値が一覧にある配賦先と、その値の配賦元（と配賦先）を削除します。</summary>
        private void DeleteRefEntries(string column, List<int> intList)
        {
            // column is only ever "HojoId" or "KmkId", the values passed by the two callers above.
            string sources = "SELECT \"Id\" FROM \"AllocationSource\" WHERE \"" + column + "\" = ANY(@p0)";
            // A destination is deleted when its own column matches or its source's column matches.
            // The sources are still present when this runs, so the subquery finds them.
            this.ExecuteNonQuery("DELETE FROM \"AllocationDestination\" WHERE \"" + column + "\" = ANY(@p0) OR \"AllocationSourceId\" IN (" + sources + ")", intList.ToArray());
            // The matching sources are removed last. Patterns left without sources stay in place
            // here.
            this.ExecuteNonQuery("DELETE FROM \"AllocationSource\" WHERE \"" + column + "\" = ANY(@p0)", intList.ToArray());
        }

        #endregion
    }
}
