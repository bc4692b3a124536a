/*
 * Reads KmkAttributeGroup rows sorted by Pattern, then GroupType, optionally filtered by Pattern
 * and locked, and counts the table for SyncCache.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// KmkAttributeGroup のデータアクセスです。
    /// </summary>
    public class DAKmkAttributeGroup : DAAccBase
    {
        /// <summary>Select</summary>
        public List<BEKmkAttributeGroup> Select(BEKmkAttributeGroupCondition kmkAttributeGroupCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (kmkAttributeGroupCondition != null)
            {
                // Only Pattern is taken from the condition, with no operator given, and a null
                // condition adds no filter.
                AddIdFilter(where, values, "Pattern", WhereQueryOperator.None, kmkAttributeGroupCondition.Pattern, null);
            }
            // forUpdate true adds FOR UPDATE, which locks the returned rows.
            return this.Query<BEKmkAttributeGroup>("SELECT * FROM \"KmkAttributeGroup\"" + Where(where) + " ORDER BY \"Pattern\", \"GroupType\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            // Returns the table's current row count.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"KmkAttributeGroup\""));
        }
    }
}
