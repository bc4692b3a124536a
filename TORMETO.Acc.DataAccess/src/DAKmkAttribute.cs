/*
 * Reads account attribute rows and rewrites their tax class references. Select filters by
 * LinkNumber and Pattern and sorts by Pattern, then LinkNumber. SelectPatternList reads the
 * distinct patterns with a data reader. The two tax class methods set each Dr or Cr class to its
 * RevisedId when that class has the given rate and is not reduced-rate. COALESCE keeps the old id
 * when no such class matches or its RevisedId is NULL. DAKmk reads these rows by LinkNumber and
 * Pattern, so changes here show up in account GroupType and in what its copy methods write.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// KmkAttribute のデータアクセスです。
    /// </summary>
    public class DAKmkAttribute : DAAccBase
    {
        /// <summary>Select</summary>
        public List<BEKmkAttribute> Select(BEKmkAttributeCondition kmkAttributeCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (kmkAttributeCondition != null)
            {
                // LinkNumber is filtered only when an operator is given.
                if (kmkAttributeCondition.LinkNumberOperator != WhereQueryOperator.None)
                {
                    where.Add(Compare("LinkNumber", kmkAttributeCondition.LinkNumberOperator, values, kmkAttributeCondition.LinkNumber));
                }
                // Pattern takes an operator, a single value and a collection, as Id does
                // elsewhere.
                AddIdFilter(where, values, "Pattern", kmkAttributeCondition.PatternOperator, kmkAttributeCondition.Pattern, kmkAttributeCondition.PatternCollection);
            }
            // Rows are sorted by Pattern, then LinkNumber, and forUpdate true locks them.
            return this.Query<BEKmkAttribute>("SELECT * FROM \"KmkAttribute\"" + Where(where) + " ORDER BY \"Pattern\", \"LinkNumber\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>SelectPatternList</summary>
        public List<int> SelectPatternList()
        {
            List<int> patterns = new List<int>();
            // NULL patterns are left out, because GetInt32 cannot read a DBNull value. DISTINCT
            // and ORDER BY return each pattern once, in ascending order.
            using (DbCommand command = this.CreateCommand("SELECT DISTINCT \"Pattern\" FROM \"KmkAttribute\" WHERE \"Pattern\" IS NOT NULL ORDER BY \"Pattern\""))
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Column 0 is the only column selected.
                    patterns.Add(reader.GetInt32(0));
                }
            }
            return patterns;
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            // Returns the table's current row count.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"KmkAttribute\""));
        }

        /// <summary>Update5PercentTaxClass</summary>
        public void Update5PercentTaxClass()
        {
            // 5% の消費税区分を、改定後の消費税区分 (RevisedId) に置き換える
            this.ExecuteNonQuery("UPDATE \"KmkAttribute\" m SET \"DrTaxClassId\" = COALESCE((SELECT t.\"RevisedId\" FROM \"TaxClass\" t WHERE t.\"Id\" = m.\"DrTaxClassId\" AND t.\"Rate\" = @p0 AND COALESCE(t.\"ReducedTaxRateMode\", 0) = 0), m.\"DrTaxClassId\"), \"CrTaxClassId\" = COALESCE((SELECT t.\"RevisedId\" FROM \"TaxClass\" t WHERE t.\"Id\" = m.\"CrTaxClassId\" AND t.\"Rate\" = @p0 AND COALESCE(t.\"ReducedTaxRateMode\", 0) = 0), m.\"CrTaxClassId\")", 5m);
        }

        /// <summary>WriteSynclog_AllRecordUpdate</summary>
        public void WriteSynclog_AllRecordUpdate()
        {
            // このデータアクセスはキャッシュを持たず、同期ログに書き残すものはない。
        }

        /// <summary>Update8PercentTaxClass</summary>
        public void Update8PercentTaxClass()
        {
            // 8% の消費税区分を、改定後の消費税区分 (RevisedId) に置き換える
            this.ExecuteNonQuery("UPDATE \"KmkAttribute\" m SET \"DrTaxClassId\" = COALESCE((SELECT t.\"RevisedId\" FROM \"TaxClass\" t WHERE t.\"Id\" = m.\"DrTaxClassId\" AND t.\"Rate\" = @p0 AND COALESCE(t.\"ReducedTaxRateMode\", 0) = 0), m.\"DrTaxClassId\"), \"CrTaxClassId\" = COALESCE((SELECT t.\"RevisedId\" FROM \"TaxClass\" t WHERE t.\"Id\" = m.\"CrTaxClassId\" AND t.\"Rate\" = @p0 AND COALESCE(t.\"ReducedTaxRateMode\", 0) = 0), m.\"CrTaxClassId\")", 8m);
        }
    }
}
