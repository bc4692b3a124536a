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
        /// <summary>BatchInsert</summary>
        public List<BEMcaFinancialDeliverablesSetting> BatchInsert(List<BEMcaFinancialDeliverablesSetting> mcaFinancialDeliverablesSettingList) => throw NotFilled(nameof(BatchInsert));

        /// <summary>BatchUpdate</summary>
        public BIMcaFinancialDeliverablesSetting BatchUpdate(BIMcaFinancialDeliverablesSetting bIMcaFinancialDeliverablesSetting, ref int affectedCount) => throw NotFilled(nameof(BatchUpdate));

        /// <summary>DeleteAll</summary>
        public void DeleteAll() => throw NotFilled(nameof(DeleteAll));

        /// <summary>Select</summary>
        public BIMcaFinancialDeliverablesSetting Select(McaFinancialDeliverablesSettingFlags mcaFinancialDeliverablesSettingFlags, bool forUpdate) => throw NotFilled(nameof(Select));
    }
}
