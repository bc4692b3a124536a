/*
 * Reads and writes business-analysis calculation items together with their ordered entry rows.
 * SelectWrapper loads the items and then each item's entries by line number. UpdateWrapper saves
 * an item's code and name and, when a row was updated, replaces that item's entries as a whole.
 * UpdateCalculationItemWithEntry removes, from every item, the entries that point at one account.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// McaBusinessAnalysisCalculationItem のデータアクセスです。
    /// </summary>
    public class DAMcaBusinessAnalysisCalculationItem : DAAccBase
    {
        /// <summary>SelectWrapper</summary>
        public List<BEMcaBusinessAnalysisCalculationItem> SelectWrapper(BEMcaBusinessAnalysisCalculationItemCondition mcaBusinessAnalysisCalculationItemCondition, bool forUpdate = false)
        {
            // 条件が null ならすべての計算項目。要素は行番号の順に読む
            List<object> values = new List<object>();
            // A null condition drops the filter; a non-null condition always filters on its Id,
            // even when that Id is 0.
            string where = mcaBusinessAnalysisCalculationItemCondition == null ? string.Empty
                : " WHERE \"Id\" = " + Param(values, mcaBusinessAnalysisCalculationItemCondition.Id);
            List<BEMcaBusinessAnalysisCalculationItem> list = this.Query<BEMcaBusinessAnalysisCalculationItem>(
                "SELECT * FROM \"McaBusinessAnalysisCalculationItem\"" + where + " ORDER BY \"Code\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
            // One further query runs per item, so 10 items cost 11 queries in all.
            list.ForEach(item => item.BusinessAnalysisItemEntryList = this.Query<BEBusinessAnalysisItemEntry>(
                "SELECT * FROM \"McaBusinessAnalysisCalculationItemEntry\" WHERE \"BusinessAnalysisItemId\" = @p0 ORDER BY \"LineNumber\"", item.Id));
            return list;
        }

        /// <summary>UpdateCalculationItemWithEntry</summary>
        public void UpdateCalculationItemWithEntry(int kmkId)
        {
            // 勘定科目を参照する要素を除く
            this.ExecuteNonQuery("DELETE FROM \"McaBusinessAnalysisCalculationItemEntry\" WHERE \"KmkId\" = @p0", kmkId);
        }

        /// <summary>UpdateWrapper</summary>
        public BEMcaBusinessAnalysisCalculationItem UpdateWrapper(BEMcaBusinessAnalysisCalculationItem mcaBusinessAnalysisCalculationItem, out int affectedCount)
        {
            // 計算項目を更新し、要素を並び順の行番号で登録し直す
            affectedCount = this.UpdateEntity("McaBusinessAnalysisCalculationItem", mcaBusinessAnalysisCalculationItem, "Code", "Name");
            // When no item row was updated, the stored entries are left unchanged.
            if (affectedCount > 0)
            {
                // Entries are deleted and re-inserted rather than matched, so their earlier line
                // numbers are not kept.
                this.ExecuteNonQuery("DELETE FROM \"McaBusinessAnalysisCalculationItemEntry\" WHERE \"BusinessAnalysisItemId\" = @p0", mcaBusinessAnalysisCalculationItem.Id);
                // Line numbers restart at 1 and follow list order: three entries are stored as 1,
                // 2 and 3.
                int lineNumber = 0;
                foreach (BEBusinessAnalysisItemEntry entry in mcaBusinessAnalysisCalculationItem.BusinessAnalysisItemEntryList)
                {
                    // The parent Id is written into each entry object, so the caller's list
                    // matches what is inserted.
                    entry.BusinessAnalysisItemId = mcaBusinessAnalysisCalculationItem.Id;
                    // NULLIF stores an ItemId or KmkId of 0 as NULL.
                    this.ExecuteNonQuery("INSERT INTO \"McaBusinessAnalysisCalculationItemEntry\" (\"BusinessAnalysisItemId\", \"LineNumber\", \"DataType\", \"MarkType\", \"ItemId\", \"KmkId\", \"CalculationCode\", \"Numeric\") "
                        + "VALUES (@p0, @p1, @p2, @p3, NULLIF(@p4, 0), NULLIF(@p5, 0), @p6, @p7)",
                        entry.BusinessAnalysisItemId, ++lineNumber, (int)entry.DataType, (int)entry.MarkType, entry.ItemId, entry.KmkId, entry.CalculationCode, entry.Numeric);
                }
            }
            return mcaBusinessAnalysisCalculationItem;
        }
    }
}
