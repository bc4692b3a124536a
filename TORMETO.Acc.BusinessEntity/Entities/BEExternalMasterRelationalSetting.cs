using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEExternalMasterRelationalSetting です。</summary>
    [Serializable]
    public class BEExternalMasterRelationalSetting : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEExternalMasterRelationalSetting()
        {
        }

        #endregion

        #region プロパティ

        public List<BEExternalMasterRelationalSettingElement> Elements { get; set; } = new List<BEExternalMasterRelationalSettingElement>();
        public int Id { get; set; }

        #endregion
    }
}
