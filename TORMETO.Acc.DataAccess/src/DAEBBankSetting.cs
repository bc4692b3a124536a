/*
 * Reads and writes EBBankSetting rows through the base class helpers, with filtering by Id only.
 * The private Where returns an empty string when the condition is null or its Id is 0, so Select
 * and SelectCount then cover the whole table.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// EBBankSetting のデータアクセスです。
    /// </summary>
    public class DAEBBankSetting : DAAccBase
    {
        /// <summary>Delete</summary>
        public void Delete(BEEBBankSetting eBBankSetting)
        {
            // Only the entity's Id is used; its other properties play no part.
            this.ExecuteNonQuery("DELETE FROM \"EBBankSetting\" WHERE \"Id\" = @p0", eBBankSetting.Id);
        }

        /// <summary>DeleteForBankAccount</summary>
        public void DeleteForBankAccount(int bankAccountId)
        {
            // Removes every setting attached to the bank account, however many there are.
            this.ExecuteNonQuery("DELETE FROM \"EBBankSetting\" WHERE \"BankAccountId\" = @p0", bankAccountId);
        }

        /// <summary>Insert</summary>
        public BEEBBankSetting Insert(BEEBBankSetting eBBankSetting)
        {
            // Insert and Update write the same two columns: BankAccountId, with the ? prefix, and
            // EBBankInformation.
            return this.InsertEntity("EBBankSetting", eBBankSetting, "?BankAccountId", "EBBankInformation");
        }

        /// <summary>Select</summary>
        public List<BEEBBankSetting> Select(BEEBBankSettingCondition eBBankSettingCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // Rows come back in Id order, and FOR UPDATE locks them until the transaction ends.
            return this.Query<BEEBBankSetting>("SELECT * FROM \"EBBankSetting\"" + Where(eBBankSettingCondition, values) + " ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEEBBankSettingCondition eBBankSettingCondition)
        {
            List<object> values = new List<object>();
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"EBBankSetting\"" + Where(eBBankSettingCondition, values), values.ToArray()));
        }

        /// <summary>Update</summary>
        public BEEBBankSetting Update(BEEBBankSetting eBBankSetting, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("EBBankSetting", eBBankSetting, "?BankAccountId", "EBBankInformation");
            return eBBankSetting;
        }

        #region private methods

        /// <summary>
        /// 検索条件の WHERE 句を組み立てる。
        /// </summary>
        private static string Where(BEEBBankSettingCondition condition, List<object> values)
        {
            // Since Id is the only possible filter, no WHERE clause is emitted at all when it is
            // absent.
            return condition != null && condition.Id != 0 ? " WHERE \"Id\" = " + Param(values, condition.Id) : string.Empty;
        }

        #endregion
    }
}
