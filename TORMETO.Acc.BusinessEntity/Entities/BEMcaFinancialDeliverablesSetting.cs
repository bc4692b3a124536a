/*
 * One boolean financial deliverables setting, identified by Id and by its setting Type, with its
 * value held in BooleanValue.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaFinancialDeliverablesSetting です。</summary>
    [Serializable]
    public class BEMcaFinancialDeliverablesSetting : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEMcaFinancialDeliverablesSetting()
        {
        }

        #endregion

        #region プロパティ

        public bool BooleanValue { get; set; }
        public int Id { get; set; }
        public McaFinancialDeliverablesSettingType Type { get; set; }

        #endregion
    }
}
