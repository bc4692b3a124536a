/*
 * One value of an external master setting, addressed by an information type and a detail type. The
 * constants give the information type numbers to pass to
 * BEExternalMasterRelationalSetting.GetValue and AddElement, and the detail numbers are listed
 * beside each constant.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEExternalMasterRelationalSettingElement です。</summary>
    [Serializable]
    public class BEExternalMasterRelationalSettingElement : BusinessEntityBase
    {
        #region 定数

        /// <summary>情報区分：外部の口座（詳細区分 1：業種、2：システム ID）</summary>
        public const int InformationTypeAccount = 1;
        /// <summary>情報区分：関連付ける科目（詳細区分 1：勘定科目 ID、2：補助科目 ID）</summary>
        public const int InformationTypeKmk = 2;
        /// <summary>情報区分：口座の内容（詳細区分 1：名称、2：支店名・種類、3：預金種目、4：口座番号）</summary>
        public const int InformationTypeDetail = 3;
        /// <summary>情報区分：仕訳の受入れ（詳細区分 1：受け入れるか）</summary>
        public const int InformationTypeJournalReceive = 4;

        #endregion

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
        /// <summary>値</summary>
        public string Value { get; set; }

        #endregion
    }
}
