/*
 * Stores boolean settings of financial deliverables, one value per Type. Select returns them
 * wrapped in a BIMcaFinancialDeliverablesSetting. BatchUpdate writes back every setting that the
 * wrapper's GetAllList yields. BatchInsert and DeleteAll load or clear the table.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// McaFinancialDeliverablesSetting のデータアクセスです。
    /// </summary>
    public class DAMcaFinancialDeliverablesSetting : DAAccBase
    {
        /// <summary>
        /// McaFinancialDeliverablesSetting のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う）
        /// </summary>
        private static readonly string[] Columns = { "Type", "BooleanValue" };

        /// <summary>BatchInsert</summary>
        public List<BEMcaFinancialDeliverablesSetting> BatchInsert(List<BEMcaFinancialDeliverablesSetting> mcaFinancialDeliverablesSettingList)
        {
            // Inserts each setting with its Type and BooleanValue and returns the same list.
            mcaFinancialDeliverablesSettingList.ForEach(item => this.InsertEntity("McaFinancialDeliverablesSetting", item, Columns));
            return mcaFinancialDeliverablesSettingList;
        }

        /// <summary>BatchUpdate</summary>
        public BIMcaFinancialDeliverablesSetting BatchUpdate(BIMcaFinancialDeliverablesSetting bIMcaFinancialDeliverablesSetting, ref int affectedCount)
        {
            // Updates every setting the wrapper lists and adds each row count to affectedCount,
            // which is not reset first.
            foreach (var item in bIMcaFinancialDeliverablesSetting.GetAllList())
            {
                affectedCount += this.UpdateEntity("McaFinancialDeliverablesSetting", item, Columns);
            }
            return bIMcaFinancialDeliverablesSetting;
        }

        /// <summary>DeleteAll</summary>
        public void DeleteAll()
        {
            // Removes every setting row.
            this.ExecuteNonQuery("DELETE FROM \"McaFinancialDeliverablesSetting\"");
        }

        /// <summary>Select</summary>
        public BIMcaFinancialDeliverablesSetting Select(McaFinancialDeliverablesSettingFlags mcaFinancialDeliverablesSettingFlags, bool forUpdate)
        {
            // 設定は財産目録の設定の一組だけ（McaFinancialDeliverablesSettingFlags.None なら読まない）
            BIMcaFinancialDeliverablesSetting setting = new BIMcaFinancialDeliverablesSetting();
            // Any flag value other than None loads all setting rows, ordered by Type, into
            // InventoryOfAssetsSettings.
            if (mcaFinancialDeliverablesSettingFlags != McaFinancialDeliverablesSettingFlags.None)
            {
                setting.InventoryOfAssetsSettings = this.Query<BEMcaFinancialDeliverablesSetting>("SELECT * FROM \"McaFinancialDeliverablesSetting\" ORDER BY \"Type\"" + (forUpdate ? " FOR UPDATE" : string.Empty));
            }
            // With None the wrapper is returned without any rows read from the table.
            return setting;
        }
    }
}
