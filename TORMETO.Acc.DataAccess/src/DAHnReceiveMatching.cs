/*
 * Maintains matching settings keyed by HnId and HnNumber, each holding a debit and a credit
 * account, sub-account and tax class. Inserts and updates share the Columns list, where a ? prefix
 * writes a reference ID of 0 as NULL. ClearRefKmkId and ClearRefHojoId null out references to
 * given accounts or sub-accounts. DeleteNotExistKmkIdEntity then drops rows left without a debit
 * or credit account.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// HnReceiveMatching のデータアクセスです。
    /// </summary>
    public class DAHnReceiveMatching : DAAccBase
    {
        /// <summary>BatchInsert</summary>
        public List<BEHnReceiveMatching> BatchInsert(List<BEHnReceiveMatching> hnReceiveMatchingList, out int affectedCount)
        {
            foreach (BEHnReceiveMatching hnReceiveMatching in hnReceiveMatchingList)
            {
                this.InsertEntity("HnReceiveMatching", hnReceiveMatching, Columns);
            }
            // The count is the length of the list, not a figure from the database.
            affectedCount = hnReceiveMatchingList.Count;
            return hnReceiveMatchingList;
        }

        /// <summary>BatchUpdate</summary>
        public List<BEHnReceiveMatching> BatchUpdate(List<BEHnReceiveMatching> hnReceiveMatchingList, out int affectedCount)
        {
            affectedCount = 0;
            foreach (BEHnReceiveMatching hnReceiveMatching in hnReceiveMatchingList)
            {
                List<object> values = new List<object>();
                List<string> sets = new List<string>();
                foreach (string column in Columns)
                {
                    // The property name is the column name without its ? prefix, read from the
                    // entity by reflection.
                    object value = typeof(BEHnReceiveMatching).GetProperty(column.TrimStart('?')).GetValue(hnReceiveMatching, null);
                    // For example, ?DrHojoId holding 0 is written as NULL, while HnName or a
                    // non-zero ID is written as it is.
                    sets.Add("\"" + column.TrimStart('?') + "\" = " + Param(values, column[0] == '?' && value is int && (int)value == 0 ? null : value));
                }
                // Rows are located by HnId and HnNumber. affectedCount adds up the row counts
                // returned for each update.
                affectedCount += this.ExecuteNonQuery("UPDATE \"HnReceiveMatching\" SET " + string.Join(", ", sets) + " WHERE \"HnId\" = "
                    + Param(values, hnReceiveMatching.HnId) + " AND \"HnNumber\" = " + Param(values, hnReceiveMatching.HnNumber), values.ToArray());
            }
            return hnReceiveMatchingList;
        }

        /// <summary>ClearRefHojoId</summary>
        public void ClearRefHojoId(List<int> intList)
        {
            // The debit and credit sides are cleared separately, so a row referring to a
            // sub-account on both sides loses both.
            this.ExecuteNonQuery("UPDATE \"HnReceiveMatching\" SET \"DrHojoId\" = NULL WHERE \"DrHojoId\" = ANY(@p0)", intList.ToArray());
            this.ExecuteNonQuery("UPDATE \"HnReceiveMatching\" SET \"CrHojoId\" = NULL WHERE \"CrHojoId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>ClearRefKmkId</summary>
        public void ClearRefKmkId(List<int> intList)
        {
            // Clearing an account also clears the sub-account on that side, because the
            // sub-account belongs to that account.
            this.ExecuteNonQuery("UPDATE \"HnReceiveMatching\" SET \"DrKmkId\" = NULL, \"DrHojoId\" = NULL WHERE \"DrKmkId\" = ANY(@p0)", intList.ToArray());
            this.ExecuteNonQuery("UPDATE \"HnReceiveMatching\" SET \"CrKmkId\" = NULL, \"CrHojoId\" = NULL WHERE \"CrKmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>DeleteNotExistKmkIdEntity</summary>
        public void DeleteNotExistKmkIdEntity()
        {
            // Removes rows whose debit or credit account is NULL, such as those left by
            // ClearRefKmkId.
            this.ExecuteNonQuery("DELETE FROM \"HnReceiveMatching\" WHERE \"DrKmkId\" IS NULL OR \"CrKmkId\" IS NULL");
        }

        /// <summary>Select</summary>
        public List<BEHnReceiveMatching> Select(bool forUpdate)
        {
            // Ordered by HnId and HnNumber. FOR UPDATE locks the rows when requested.
            return this.Query<BEHnReceiveMatching>("SELECT * FROM \"HnReceiveMatching\" ORDER BY \"HnId\", \"HnNumber\"" + (forUpdate ? " FOR UPDATE" : string.Empty));
        }

        /// <summary>SelectContainMaster</summary>
        public bool SelectContainMaster(EntryItemType entryItemType, int masterId)
        {
            string sql;
            switch (entryItemType)
            {
                case EntryItemType.Kmk:
                    // A master counts as referenced if it appears on either side. LIMIT 1 stops at
                    // the first match.
                    sql = "SELECT 1 FROM \"HnReceiveMatching\" WHERE @p0 IN (\"DrKmkId\", \"CrKmkId\") LIMIT 1";
                    break;
                case EntryItemType.Hojo:
                    sql = "SELECT 1 FROM \"HnReceiveMatching\" WHERE @p0 IN (\"DrHojoId\", \"CrHojoId\") LIMIT 1";
                    break;
                // Other item types are never stored here, so the answer is false without a query.
                default:
                    return false;
            }
            // A found row gives a non-null scalar, and no row gives null.
            return this.ExecuteScalar(sql, masterId) != null;
        }

        /// <summary>Update8PercentTaxClass</summary>
        public void Update8PercentTaxClass()
        {
            // 8% の消費税区分を、改定後の消費税区分 (RevisedId) に置き換える（科目・補助科目と同じ）
            this.ExecuteNonQuery("UPDATE \"HnReceiveMatching\" m SET \"DrTaxClassId\" = COALESCE((SELECT t.\"RevisedId\" FROM \"TaxClass\" t WHERE t.\"Id\" = m.\"DrTaxClassId\" AND t.\"Rate\" = @p0 AND COALESCE(t.\"ReducedTaxRateMode\", 0) = 0), m.\"DrTaxClassId\"), "
                + "\"CrTaxClassId\" = COALESCE((SELECT t.\"RevisedId\" FROM \"TaxClass\" t WHERE t.\"Id\" = m.\"CrTaxClassId\" AND t.\"Rate\" = @p0 AND COALESCE(t.\"ReducedTaxRateMode\", 0) = 0), m.\"CrTaxClassId\")", 8m);
        }

        #region private methods

        /// <summary>
        /// 書き込む列（? は 0 を NULL とする参照 ID）
        /// </summary>
        private static readonly string[] Columns = new string[]
        {
            "HnId", "HnNumber", "HnName", "?DrKmkId", "?DrHojoId", "?DrTaxClassId", "?CrKmkId", "?CrHojoId", "?CrTaxClassId", "KmkLockType",
        };

        #endregion
    }
}
