/*
 * Answers questions about the current data area straight from the database instead of from any
 * cache, so the cache check always reports success. The table count comes from the database
 * catalog for the schema of the connection.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// AccDataArea のデータアクセスです。
    /// </summary>
    public class DAAccDataArea : DAAccBase
    {
        /// <summary>ExistsCompAreaDataVersionColumn</summary>
        public bool ExistsCompAreaDataVersionColumn(string dataArea, string areaNumber) => throw NotFilled(nameof(ExistsCompAreaDataVersionColumn));

        /// <summary>IsAllCachesSynchronized</summary>
        public bool IsAllCachesSynchronized(List<string> stringList)
        {
            // このデータアクセスはマスターのキャッシュを持たず、読み出しはいつもテーブルから行うので、同期が遅れているキャッシュはない。
            return true;
        }

        /// <summary>SelectAllTablesCount</summary>
        public int SelectAllTablesCount()
        {
            // PostgreSQL returns count(*) as a 64-bit value, so Convert.ToInt32 narrows it to int.
            // information_schema.tables also lists views, and only tables and views in this
            // connection's current_schema() are counted.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM information_schema.tables WHERE table_schema = current_schema()"));
        }

        /// <summary>SelectCompany</summary>
        public BELegacyDatabaseInformation SelectCompany(string dataArea, string areaNumber) => throw NotFilled(nameof(SelectCompany));
    }
}
