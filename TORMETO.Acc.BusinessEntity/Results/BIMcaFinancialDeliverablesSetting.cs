/*
 * Holds settings and validates them as a group. GetAllList gathers every setting into one list,
 * Validate asks each setting to validate itself, and GetInvalidMessage reports the message of the
 * first setting that fails.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIMcaFinancialDeliverablesSetting です。</summary>
    [Serializable]
    public class BIMcaFinancialDeliverablesSetting : AccBusinessResult, IBusinessEntityBase
    {
        #region コンストラクタ

        public BIMcaFinancialDeliverablesSetting()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Currently the only source that GetAllList gathers from.
        /// </summary>
        public List<BEMcaFinancialDeliverablesSetting> InventoryOfAssetsSettings { get; set; } = new List<BEMcaFinancialDeliverablesSetting>();

        #endregion

        #region メソッド

        /// <summary>すべての設定を一つの一覧にして返します。</summary>
        public List<BEMcaFinancialDeliverablesSetting> GetAllList()
        {
            // Returns a new list, so adding or removing items in the result does not change
            // InventoryOfAssetsSettings. The items themselves are the same objects. If the
            // property was set to null, the List constructor throws ArgumentNullException.
            return new List<BEMcaFinancialDeliverablesSetting>(this.InventoryOfAssetsSettings);
        }

        /// <summary>すべての設定が正しいかどうかを検証します。</summary>
        public bool Validate()
        {
            // TrueForAll returns true on an empty list, so zero settings count as valid. It stops
            // at the first setting whose Validate returns false.
            return this.GetAllList().TrueForAll(setting => setting.Validate());
        }

        /// <summary>最初に見つかった誤りのメッセージを返します。</summary>
        public string GetInvalidMessage()
        {
            // Find scans in list order. With settings [ok, bad1, bad2], it returns bad1's message.
            // When all are valid or the list is empty, the method returns string.Empty.
            var invalid = this.GetAllList().Find(setting => !setting.Validate());
            return invalid == null ? string.Empty : invalid.GetInvalidMessage();
        }

        #endregion
    }
}
