using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEExternalMasterRelationalSettingElement です。</summary>
    [Serializable]
    public class BEExternalMasterRelationalSettingElement : BusinessEntityBase
    {
        #region コンストラクタ

        public BEExternalMasterRelationalSettingElement()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>外部マスター関連付け設定 ID</summary>
        public int ExternalMasterRelationalSettingId { get; set; }
        /// <summary>情報区分</summary>
        public int InformationType { get; set; }
        /// <summary>詳細区分</summary>
        public int DetailType { get; set; }

        #endregion
    }
}
