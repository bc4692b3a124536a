/*
 * Search condition for MLBank settings by Id or SystemId, single or listed, each with an operator.
 * Its converter maps these six filters onto a BEExternalMasterRelationalSettingCondition tagged
 * ExternalMasterType.MLBank, so the search can run through the external master relational setting
 * condition type.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMLBankSettingCondition です。</summary>
    [Serializable]
    public class BEMLBankSettingCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMLBankSettingCondition()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        /// <summary>
        /// Both collections start empty, not null, so the converter passes a null list only if a
        /// caller assigned one.
        /// </summary>
        public List<int> IdCollection { get; set; } = new List<int>();
        public WhereQueryOperator IdOperator { get; set; }
        public int SystemId { get; set; }
        public List<int> SystemIdCollection { get; set; } = new List<int>();
        public WhereQueryOperator SystemIdOperator { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// 外部マスター関連設定の検索条件に変換します。
        /// </summary>
        public BEExternalMasterRelationalSettingCondition ConvertToExternalMasterRelationalSettingCondition()
        {
            // The result receives this object's own IdCollection and SystemIdCollection instances
            // rather than new lists. The type tag is the one value not taken from this object.
            return new BEExternalMasterRelationalSettingCondition
            {
                ExternalMasterType = ExternalMasterType.MLBank,
                Id = Id,
                IdCollection = IdCollection,
                IdOperator = IdOperator,
                SystemId = SystemId,
                SystemIdCollection = SystemIdCollection,
                SystemIdOperator = SystemIdOperator,
            };
        }

        #endregion
    }
}
