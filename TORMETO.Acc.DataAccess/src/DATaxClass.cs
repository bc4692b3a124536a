/*
 * Reads and writes tax class rows in the TaxClass table. Inserts and updates go through the base
 * class with the Columns list, and Select builds an optional Id and Code filter. SyncCache only
 * returns the current row count, and WriteSyncLog does nothing.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// TaxClass のデータアクセスです。
    /// </summary>
    public class DATaxClass : DAAccBase
    {
        /// <summary>
        /// 消費税区分 のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "?RevisedId", "Code", "Name", "Caption", "Rate", "?TargetKmkAttributeId", "StartDate", "EndDate", "RefGroupType", "ItemizedDisplayMode", "DrCrMode", "ReducedTaxRateMode", "?StandardTaxRateId", "TaxCalcOrderNumber" };

        /// <summary>Insert</summary>
        public BETaxClass Insert(BETaxClass taxClass)
        {
            return this.InsertEntity("TaxClass", taxClass, Columns);
        }

        /// <summary>Select</summary>
        public List<BETaxClass> Select(BETaxClassCondition taxClassCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (taxClassCondition != null)
            {
                // The Id filter is built from the condition's operator, its single Id and its Id
                // collection together.
                AddIdFilter(where, values, "Id", taxClassCondition.IdOperator, taxClassCondition.Id, taxClassCondition.IdCollection);
                // A null or empty Code adds no condition, so an empty code cannot be searched for;
                // a non-empty one must match exactly.
                if (!string.IsNullOrEmpty(taxClassCondition.Code))
                {
                    where.Add(Compare("Code", WhereQueryOperator.Equal, values, taxClassCondition.Code));
                }
            }
            // With no conditions every row is returned, in TaxCalcOrderNumber order and then by
            // Code.
            return this.Query<BETaxClass>("SELECT * FROM \"TaxClass\"" + Where(where) + " ORDER BY \"TaxCalcOrderNumber\", \"Code\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            // No cache is read or refreshed here; the result is just the number of TaxClass rows.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"TaxClass\""));
        }

        /// <summary>Update</summary>
        public BETaxClass Update(BETaxClass taxClass, out int affectedCount)
        {
            // The same object is returned whether or not a row changed, so callers must look at
            // affectedCount.
            affectedCount = this.UpdateEntity("TaxClass", taxClass, Columns);
            return taxClass;
        }

        /// <summary>WriteSyncLog</summary>
        public void WriteSyncLog()
        {
            // このデータアクセスはキャッシュを持たず、同期ログに書き残すものはない。
        }
    }
}
