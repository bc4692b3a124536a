/*
 * Stores file-receive patterns. Each pattern is a FileReceivePattern row with
 * FileReceivePatternEntry rows linked by FileReceivePatternId. InsertWrapper and UpdateWrapper
 * write the pattern first, and then InsertEntries writes every entry under the pattern's Id.
 * UpdateWrapper and DeleteWrapper clear the old entries by that Id, so entries are replaced as a
 * set. SelectWrapper loads patterns through Where and fills each pattern's entries with a separate
 * query.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// FileReceivePattern のデータアクセスです。
    /// </summary>
    public class DAFileReceivePattern : DAAccBase
    {
        /// <summary>DeleteWrapper</summary>
        public void DeleteWrapper(BEFileReceivePattern fileReceivePattern)
        {
            // Entries go first so that none is left referring to a pattern that was removed.
            this.ExecuteNonQuery("DELETE FROM \"FileReceivePatternEntry\" WHERE \"FileReceivePatternId\" = @p0", fileReceivePattern.Id);
            this.ExecuteNonQuery("DELETE FROM \"FileReceivePattern\" WHERE \"Id\" = @p0", fileReceivePattern.Id);
        }

        /// <summary>InsertWrapper</summary>
        public BEFileReceivePattern InsertWrapper(BEFileReceivePattern fileReceivePattern)
        {
            // Only Type and Name are written for the pattern; InsertEntries must run after this
            // because it reads the pattern's Id.
            this.InsertEntity("FileReceivePattern", fileReceivePattern, "Type", "Name");
            this.InsertEntries(fileReceivePattern);
            return fileReceivePattern;
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEFileReceivePatternCondition fileReceivePatternCondition)
        {
            List<object> values = new List<object>();
            // Shares Where with SelectWrapper, so the count covers the same patterns that
            // SelectWrapper would load.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"FileReceivePattern\"" + Where(fileReceivePatternCondition, values), values.ToArray()));
        }

        /// <summary>SelectWrapper</summary>
        public List<BEFileReceivePattern> SelectWrapper(BEFileReceivePatternCondition fileReceivePatternCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // Patterns are ordered by Type, then Name, with Id breaking ties; FOR UPDATE applies
            // only to the pattern rows, not to their entries.
            List<BEFileReceivePattern> list = this.Query<BEFileReceivePattern>("SELECT * FROM \"FileReceivePattern\"" + Where(fileReceivePatternCondition, values) + " ORDER BY \"Type\", \"Name\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
            foreach (BEFileReceivePattern fileReceivePattern in list)
            {
                // Each pattern costs one more query, and its entries come back ordered by
                // ItemIndex then ItemName.
                fileReceivePattern.FileReceivePatternEntryList = this.Query<BEFileReceivePatternEntry>(
                    "SELECT * FROM \"FileReceivePatternEntry\" WHERE \"FileReceivePatternId\" = @p0 ORDER BY \"ItemIndex\", \"ItemName\"", fileReceivePattern.Id);
            }
            return list;
        }

        /// <summary>UpdateWrapper</summary>
        public BEFileReceivePattern UpdateWrapper(BEFileReceivePattern fileReceivePattern, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("FileReceivePattern", fileReceivePattern, "Type", "Name");
            // Entries are rewritten only when the pattern row was found, so a missing pattern
            // gains no entries.
            if (affectedCount > 0)
            {
                this.ExecuteNonQuery("DELETE FROM \"FileReceivePatternEntry\" WHERE \"FileReceivePatternId\" = @p0", fileReceivePattern.Id);
                this.InsertEntries(fileReceivePattern);
            }
            return fileReceivePattern;
        }

        #region private methods

        /// <summary>
        /// 明細をパターンの ID で追加する。
        /// </summary>
        private void InsertEntries(BEFileReceivePattern fileReceivePattern)
        {
            // A null entry list is treated as empty, so a pattern saved without entries writes
            // only its own row.
            foreach (BEFileReceivePatternEntry entry in fileReceivePattern.FileReceivePatternEntryList ?? new List<BEFileReceivePatternEntry>())
            {
                entry.FileReceivePatternId = fileReceivePattern.Id;
                this.InsertEntity("FileReceivePatternEntry", entry, "FileReceivePatternId", "ItemIndex", "ItemName", "ColumnNumber");
            }
        }

        /// <summary>
        /// 検索条件の WHERE 句を組み立てる。
        /// </summary>
        private static string Where(BEFileReceivePatternCondition condition, List<object> values)
        {
            // Only a non-zero Id filters, so Id 0 or a null condition selects every pattern; the
            // Id value travels in values, which the callers pass on to the query.
            return condition != null && condition.Id != 0 ? " WHERE \"Id\" = " + Param(values, condition.Id) : string.Empty;
        }

        #endregion
    }
}
