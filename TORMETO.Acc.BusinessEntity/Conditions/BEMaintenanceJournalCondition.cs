/*
 * Carries a DateFrom/DateTo range for maintenance journals. AdjastFromTo hands the instance to
 * FromToAdjuster, the same helper BEInputSlipCondition uses.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMaintenanceJournalCondition です。</summary>
    [Serializable]
    public class BEMaintenanceJournalCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMaintenanceJournalCondition()
        {
        }

        #endregion

        #region プロパティ

        public IntDate DateFrom { get; set; }
        public IntDate DateTo { get; set; }

        #endregion

        #region メソッド

        /// <summary>範囲の開始と終了が逆に指定されたものを入れ替えます。</summary>
        public void AdjastFromTo()
        {
            // The call returns nothing, so any change shows only through this object's properties.
            FromToAdjuster.Adjust(this);
        }

        #endregion
    }
}
