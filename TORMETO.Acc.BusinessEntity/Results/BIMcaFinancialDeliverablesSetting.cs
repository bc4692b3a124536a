using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIMcaFinancialDeliverablesSetting です。</summary>
    [Serializable]
    public class BIMcaFinancialDeliverablesSetting : AccBusinessResult
    {
        #region コンストラクタ

        public BIMcaFinancialDeliverablesSetting()
        {
        }

        #endregion

        #region プロパティ

        public List<BEMcaFinancialDeliverablesSetting> InventoryOfAssetsSettings { get; set; } = new List<BEMcaFinancialDeliverablesSetting>();

        #endregion

        #region メソッド

        public List<BEMcaFinancialDeliverablesSetting> GetAllList()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
