/*
 * Stores pairs of bank code and fee group code in BankFeeGroup. Select reads all rows in BankCode
 * order, and DeleteAll removes every row.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// BankFeeGroup のデータアクセスです。
    /// </summary>
    public class DABankFeeGroup : DAAccBase
    {
        /// <summary>DeleteAll</summary>
        public void DeleteAll()
        {
            this.ExecuteNonQuery("DELETE FROM \"BankFeeGroup\"");
        }

        /// <summary>Insert</summary>
        public BEBankFeeGroup Insert(BEBankFeeGroup bankFeeGroup)
        {
            return this.InsertEntity("BankFeeGroup", bankFeeGroup, "BankCode", "FeeGroupCode");
        }

        /// <summary>Select</summary>
        public List<BEBankFeeGroup> Select(BEBankFeeGroupCondition bankFeeGroupCondition, bool forUpdate)
        {
            // Every row is returned in BankCode order, with FOR UPDATE when asked.
            return this.Query<BEBankFeeGroup>("SELECT * FROM \"BankFeeGroup\" ORDER BY \"BankCode\"" + (forUpdate ? " FOR UPDATE" : string.Empty));
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            // Returns the total number of rows.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"BankFeeGroup\""));
        }
    }
}
