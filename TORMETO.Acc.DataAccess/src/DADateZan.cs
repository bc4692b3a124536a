/*
 * Maintains the daily balance table DateZan. Each row is keyed by department, sub-account, HsId,
 * account, tax class, date, journal class, date class, manage class and combination mode, and
 * holds four money columns. AddBalance posts amounts incrementally, adding to a matching row or
 * inserting one. A date range can be rebuilt instead: EraseDateZan clears the non-opening rows,
 * CreateCalculateDateZanView fills a temporary table from registered journal lines, and
 * InsertDateZanForCalclateDateZanView copies it back with new ids before DropCalculateDateZanView
 * removes it. Searches turn a BEDateZanCondition into a parameterised WHERE clause through Where
 * and AppendCondition.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// DateZan のデータアクセスです。
    /// </summary>
    public class DADateZan : DAAccBase
    {
        /// <summary>BatchClearHsID</summary>
        public void BatchClearHsID(int hsID)
        {
            // Detaches rows from one HsId by setting it to NULL; the rows and their amounts are
            // kept.
            this.ExecuteNonQuery("UPDATE \"DateZan\" SET \"HsId\" = NULL WHERE \"HsId\" = @p0", hsID);
        }

        /// <summary>BatchInsert</summary>
        public List<BEDateZan> BatchInsert(List<BEDateZan> dateZanList, out int affectedCount)
        {
            // Sums AddBalance's results, each of which is the update count, or 1 when a row was
            // inserted.
            affectedCount = 0;
            foreach (BEDateZan dateZan in dateZanList)
            {
                affectedCount += this.AddBalance("DateZan", dateZan, Columns);
            }
            return dateZanList;
        }

        /// <summary>CalcBalanceBroughtForward</summary>
        public List<BEDateZan> CalcBalanceBroughtForward(bool buCheckFlag)
        {
            // When buCheckFlag is false, BuId is returned as NULL and left out of GROUP BY, so
            // amounts are totalled across departments.
            string bu = buCheckFlag ? "\"BuId\"" : "NULL";
            // Totals every date and journal class into one row per account, sub-account and,
            // optionally, department; ORDER BY 3 refers to the third column, BuId. Only the
            // selected columns are filled in the results.
            return this.Query<BEDateZan>("SELECT \"KmkId\", \"HojoId\", " + bu + " AS \"BuId\", SUM(\"DrMoney\") AS \"DrMoney\", SUM(\"CrMoney\") AS \"CrMoney\", SUM(\"DrTaxMoney\") AS \"DrTaxMoney\", SUM(\"CrTaxMoney\") AS \"CrTaxMoney\" FROM \"DateZan\" GROUP BY \"KmkId\", \"HojoId\"" + (bu == "NULL" ? string.Empty : ", " + bu) + " ORDER BY \"KmkId\", \"HojoId\", 3");
        }

        /// <summary>CreateCalculateDateZanView</summary>
        public void CreateCalculateDateZanView(IntDate fromDate, IntDate toDate)
        {
            // Creates an empty session-local copy of DateZan's structure. In PostgreSQL, a second
            // create without a drop fails because the table already exists.
            this.ExecuteNonQuery("CREATE TEMP TABLE \"CalculateDateZan\" AS SELECT * FROM \"DateZan\" WITH NO DATA");
            // Id is set to 0 here because real ids are assigned when the rows are copied back. The
            // four arguments fill @p0 to @p3 of JournalBalanceSql in that order.
            this.ExecuteNonQuery("INSERT INTO \"CalculateDateZan\" (\"Id\", " + CalculateColumns + ") SELECT 0, " + CalculateColumns + " FROM (" + JournalBalanceSql + ") j",
                fromDate, toDate, JournalState.Rgt, DrCrMode.Dr);
        }

        /// <summary>Delete</summary>
        public void Delete(JournalClass journalClass)
        {
            // Removes every row of one journal class, for all dates.
            this.ExecuteNonQuery("DELETE FROM \"DateZan\" WHERE \"JournalClass\" = @p0", journalClass);
        }

        /// <summary>Delete</summary>
        public void Delete(BEDateZanCondition dateZanCondition, bool forUpdate)
        {
            // 第二引数は呼び出し元の onlyFor0Yen（金額がすべて 0 の行だけを消す）
            List<object> values = new List<object>();
            // The zero-amount filter can start with AND because Where always returns text
            // beginning with " WHERE 1 = 1".
            string where = Where(dateZanCondition, values) + (forUpdate ? " AND \"DrMoney\" = 0 AND \"CrMoney\" = 0 AND \"DrTaxMoney\" = 0 AND \"CrTaxMoney\" = 0" : string.Empty);
            this.ExecuteNonQuery("DELETE FROM \"DateZan\"" + where, values.ToArray());
        }

        /// <summary>DropCalculateDateZanView</summary>
        public void DropCalculateDateZanView()
        {
            // IF EXISTS makes the drop do nothing when the temporary table is absent.
            this.ExecuteNonQuery("DROP TABLE IF EXISTS \"CalculateDateZan\"");
        }

        /// <summary>EraseDateZan</summary>
        public void EraseDateZan(IntDate fromDate, IntDate toDate)
        {
            // The date range is inclusive, and rows in the opening classes (BeginningZan and
            // Kisyu) are kept.
            this.ExecuteNonQuery("DELETE FROM \"DateZan\" WHERE \"Date\" BETWEEN @p0 AND @p1 AND NOT (\"JournalClass\" = ANY(@p2))", fromDate, toDate, OpeningClasses);
        }

        /// <summary>ExistsCRKmkDateZan</summary>
        public bool ExistsCRKmkDateZan()
        {
            // True if any balance row belongs to an account whose DrCrMode is credit.
            return Convert.ToBoolean(this.ExecuteScalar("SELECT EXISTS (SELECT 1 FROM \"DateZan\" z JOIN \"Kmk\" k ON k.\"Id\" = z.\"KmkId\" WHERE k.\"DrCrMode\" = @p0)", DrCrMode.Cr));
        }

        /// <summary>InsertDateZanForCalclateDateZanView</summary>
        public void InsertDateZanForCalclateDateZanView()
        {
            // New ids continue after the current maximum: with a maximum of 40 and three rows, the
            // ids are 41, 42 and 43. ROW_NUMBER() OVER () has no ORDER BY, so which row gets which
            // id is not fixed. All copied rows share one UpdateTime.
            this.ExecuteNonQuery("INSERT INTO \"DateZan\" (\"Id\", " + CalculateColumns + ", \"UpdateTime\") SELECT (SELECT COALESCE(MAX(\"Id\"), 0) FROM \"DateZan\") + ROW_NUMBER() OVER (), " + CalculateColumns + ", @p0 FROM \"CalculateDateZan\"", DateTime.Now);
        }

        /// <summary>Select</summary>
        public List<BEDateZan> Select(BEDateZanCondition dateZanCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // OrderByDirection reverses only the date; the remaining keys stay ascending.
            string sql = "SELECT * FROM \"DateZan\"" + Where(dateZanCondition, values) + " ORDER BY \"Date\"" + (dateZanCondition != null && dateZanCondition.OrderByDirection ? " DESC" : string.Empty)
                + ", \"KmkId\", \"HojoId\", \"BuId\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty);
            return this.Query<BEDateZan>(sql, values.ToArray());
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEDateZanCondition dateZanCondition)
        {
            List<object> values = new List<object>();
            // Uses the same Where as Select, so the count matches Select's rows.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"DateZan\"" + Where(dateZanCondition, values), values.ToArray()));
        }

        /// <summary>Update</summary>
        public BEDateZan Update(BEDateZan dateZan, out int affectedCount)
        {
            // Writes every column, money included, so the amounts are replaced rather than added
            // to as in AddBalance.
            affectedCount = this.UpdateEntity("DateZan", dateZan, Columns);
            return dateZan;
        }
    

        #region internal fields

        /// <summary>
        /// 日付残高の列（先頭の ? は 0 を NULL にする参照 ID の列）。金額以外が残高のキーになる。
        /// </summary>
        internal static readonly string[] Columns = new string[]
        {
            "?BuId", "?HojoId", "?HsId", "?KmkId", "?TaxClassId", "Date", "JournalClass", "DateClass", "ManageClass", "CombinationMode",
            "DrMoney", "CrMoney", "DrTaxMoney", "CrTaxMoney",
        };

        /// <summary>
        /// 期首残高の仕訳区分（仕訳からの再計算で消さない）
        /// </summary>
        internal static readonly int[] OpeningClasses = new int[] { (int)JournalClass.BeginningZan, (int)JournalClass.Kisyu };

        #endregion

        #region private fields

        /// <summary>
        /// 再計算で仕訳から作る列
        /// </summary>
        private const string CalculateColumns = "\"BuId\", \"HojoId\", \"HsId\", \"KmkId\", \"TaxClassId\", \"Date\", \"JournalClass\", \"DateClass\", \"ManageClass\", \"CombinationMode\", \"DrMoney\", \"CrMoney\", \"DrTaxMoney\", \"CrTaxMoney\"";

        /// <summary>
        /// 計上済みの仕訳の明細を日付残高のキーで集計する SQL（@p0～@p1 日付、@p2 計上状態、@p3 借方）。
        /// 税金科目の行は消費税額を金額に、その符号を反転した額を税額にする（仕訳登録時の日付残高と同じ）。
        /// </summary>
        private const string JournalBalanceSql =
            "SELECT \"BuId\", \"HojoId\", \"HsId\", \"KmkId\", \"TaxClassId\", \"Date\", \"JournalClass\", \"DateClass\", \"ManageClass\", 0 AS \"CombinationMode\", " +
            "SUM(\"DrMoney\") AS \"DrMoney\", SUM(\"CrMoney\") AS \"CrMoney\", SUM(\"DrTaxMoney\") AS \"DrTaxMoney\", SUM(\"CrTaxMoney\") AS \"CrTaxMoney\" FROM (" +
            "SELECT d.\"BuId\", d.\"HojoId\", h.\"HsId\", d.\"KmkId\", d.\"TaxClassId\", h.\"Date\", h.\"JournalClass\", h.\"DateClass\", h.\"ManageClass\", " +
            "CASE WHEN d.\"DrCrMode\" = @p3 THEN d.\"Money\" ELSE 0 END AS \"DrMoney\", CASE WHEN d.\"DrCrMode\" = @p3 THEN 0 ELSE d.\"Money\" END AS \"CrMoney\", " +
            "CASE WHEN d.\"DrCrMode\" = @p3 THEN d.\"TaxMoney\" ELSE 0 END AS \"DrTaxMoney\", CASE WHEN d.\"DrCrMode\" = @p3 THEN 0 ELSE d.\"TaxMoney\" END AS \"CrTaxMoney\" " +
            "FROM \"JournalData\" d JOIN \"JournalHeader\" h ON h.\"Id\" = d.\"JournalHeaderId\" WHERE h.\"State\" = @p2 AND h.\"Date\" BETWEEN @p0 AND @p1 AND d.\"KmkId\" IS NOT NULL " +
            "UNION ALL SELECT d.\"BuId\", NULL, h.\"HsId\", d.\"TaxKmkId\", d.\"TaxClassId\", h.\"Date\", h.\"JournalClass\", h.\"DateClass\", h.\"ManageClass\", " +
            "CASE WHEN d.\"DrCrMode\" = @p3 THEN d.\"TaxMoney\" ELSE 0 END, CASE WHEN d.\"DrCrMode\" = @p3 THEN 0 ELSE d.\"TaxMoney\" END, " +
            "CASE WHEN d.\"DrCrMode\" = @p3 THEN -d.\"TaxMoney\" ELSE 0 END, CASE WHEN d.\"DrCrMode\" = @p3 THEN 0 ELSE -d.\"TaxMoney\" END " +
            "FROM \"JournalData\" d JOIN \"JournalHeader\" h ON h.\"Id\" = d.\"JournalHeaderId\" WHERE h.\"State\" = @p2 AND h.\"Date\" BETWEEN @p0 AND @p1 AND d.\"TaxKmkId\" IS NOT NULL AND d.\"TaxMoney\" <> 0" +
            ") r GROUP BY \"BuId\", \"HojoId\", \"HsId\", \"KmkId\", \"TaxClassId\", \"Date\", \"JournalClass\", \"DateClass\", \"ManageClass\"";

        #endregion

        #region internal methods

        /// <summary>
        /// 残高の行に金額を足す。同じキーの行がなければ追加する。影響件数を返す。
        /// </summary>
        internal int AddBalance(string tableName, object entity, string[] columns)
        {
            List<object> values = new List<object>();
            List<string> sets = new List<string>();
            List<string> keys = new List<string>();
            foreach (string column in columns)
            {
                // The "?" marker is stripped to get the property name, and the value is read by
                // reflection, so the entity needs a public property for each listed column.
                string name = column.TrimStart('?');
                object value = entity.GetType().GetProperty(name).GetValue(entity, null);
                // A reference id of 0 is treated as NULL, both for matching the key and for the
                // value.
                if (column.StartsWith("?", StringComparison.Ordinal) && value is int && (int)value == 0)
                {
                    value = null;
                }
                // Columns ending in Money become increments; all other columns form the row key.
                if (name.EndsWith("Money", StringComparison.Ordinal))
                {
                    sets.Add("\"" + name + "\" = \"" + name + "\" + " + Param(values, value));
                }
                else
                {
                    // IS NOT DISTINCT FROM makes a NULL key match a stored NULL, which plain =
                    // would not.
                    keys.Add("\"" + name + "\" IS NOT DISTINCT FROM " + Param(values, value));
                }
            }
            sets.Add("\"UpdateTime\" = " + Param(values, DateTime.Now));
            // Example: an existing key row with DrMoney 300, posted with DrMoney 100, ends with
            // 400; money columns posted as 0 stay as they are.
            int count = this.ExecuteNonQuery("UPDATE \"" + tableName + "\" SET " + string.Join(", ", sets) + " WHERE " + string.Join(" AND ", keys), values.ToArray());
            // When no row has the key, the whole entity is inserted with its amounts, and this
            // counts as one affected row.
            if (count == 0)
            {
                this.InsertEntity(tableName, entity, columns);
                count = 1;
            }
            return count;
        }

        /// <summary>
        /// 検索条件の一項目を WHERE 句に足す（リストがあればリストで比べ、参照 ID の 0 は NULL と比べる）。
        /// </summary>
        internal static void AppendCondition(System.Text.StringBuilder where, string column, WhereQueryOperator queryOperator, object value, System.Collections.ICollection collection, List<object> values)
        {
            // A non-empty collection takes precedence over the single value.
            if (collection != null && collection.Count > 0)
            {
                // A collection with NotEqual or NotIn becomes NOT IN; any other operator becomes
                // IN.
                bool not = queryOperator == WhereQueryOperator.NotIn || queryOperator == WhereQueryOperator.NotEqual;
                where.Append(" AND ").Append(Compare(column, not ? WhereQueryOperator.NotIn : WhereQueryOperator.In, values, collection));
            }
            else if (queryOperator == WhereQueryOperator.Equal && value is int && (int)value == 0)
            {
                where.Append(" AND \"").Append(column).Append("\" IS NULL");
            }
            else if (queryOperator != WhereQueryOperator.None)
            {
                where.Append(" AND ").Append(Compare(column, queryOperator, values, value));
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// 検索条件の WHERE 句を組み立てる。
        /// </summary>
        private static string Where(BEDateZanCondition condition, List<object> values)
        {
            // "1 = 1" lets every following condition begin with AND. A null condition returns just
            // this text, which matches all rows.
            System.Text.StringBuilder where = new System.Text.StringBuilder(" WHERE 1 = 1");
            if (condition == null)
            {
                return where.ToString();
            }
            // An Id of 0 adds no Id filter.
            if (condition.Id != 0)
            {
                where.Append(" AND \"Id\" = ").Append(Param(values, condition.Id));
            }
            // An operator of None with an empty collection adds nothing for that column.
            AppendCondition(where, "BuId", condition.BuIdOperator, condition.BuId, condition.BuIdCollection, values);
            AppendCondition(where, "HojoId", condition.HojoIdOperator, condition.HojoId, condition.HojoIdCollection, values);
            AppendCondition(where, "KmkId", condition.KmkIdOperator, condition.KmkId, condition.KmkIdCollection, values);
            AppendCondition(where, "HsId", condition.HsIdOperator, condition.HsId, null, values);
            AppendCondition(where, "Date", condition.DateOperator, condition.Date, null, values);
            AppendCondition(where, "CombinationMode", condition.CombinationModeOperator, condition.CombinationMode, null, values);
            AppendCondition(where, "UpdateTime", condition.UpdateTimeOperator, condition.UpdateTime, null, values);
            return where.ToString();
        }

        #endregion
    }
}
