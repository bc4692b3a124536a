/*
 * Holds axis data for financial statements. Target carries the axis rows, and eight separate BEKmk
 * lists are each named Caution plus a suffix. Every list is created empty, so a consumer can check
 * Count without a null test unless a caller assigns null.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIFinancialStatementsAxis です。</summary>
    [Serializable]
    public class BIFinancialStatementsAxis : AccBusinessResult
    {
        #region コンストラクタ

        public BIFinancialStatementsAxis()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// The eight Caution lists share one element type. Only the property an entry is placed in
        /// tells which group it belongs to, because no field on the class records that.
        /// </summary>
        public List<BEKmk> CautionGenka { get; set; } = new List<BEKmk>();
        public List<BEKmk> CautionGenson { get; set; } = new List<BEKmk>();
        public List<BEKmk> CautionLong { get; set; } = new List<BEKmk>();
        public List<BEKmk> CautionShort { get; set; } = new List<BEKmk>();
        public List<BEKmk> CautionUraden { get; set; } = new List<BEKmk>();
        public List<BEKmk> CautionUrate { get; set; } = new List<BEKmk>();
        public List<BEKmk> CautionWariden { get; set; } = new List<BEKmk>();
        public List<BEKmk> CautionWarite { get; set; } = new List<BEKmk>();
        /// <summary>
        /// Target uses a different element type from the Caution lists.
        /// </summary>
        public List<BEFinancialStatementsAxis> Target { get; set; } = new List<BEFinancialStatementsAxis>();

        #endregion
    }
}
