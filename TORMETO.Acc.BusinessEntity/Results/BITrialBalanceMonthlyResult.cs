/*
 * Returns monthly trial balance rows in three lists of one type, plus the last money column
 * number.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BITrialBalanceMonthlyResult です。</summary>
    [Serializable]
    public class BITrialBalanceMonthlyResult : AccBusinessResult
    {
        #region コンストラクタ

        public BITrialBalanceMonthlyResult()
        {
        }

        #endregion

        #region プロパティ

        public List<BETrialBalanceMonthly> BSList { get; set; } = new List<BETrialBalanceMonthly>();
        public List<BETrialBalanceMonthly> CRList { get; set; } = new List<BETrialBalanceMonthly>();
        /// <summary>
        /// The column number is a single value for the whole result, not one per list, and defaults
        /// to 0.
        /// </summary>
        public int LastMoneySetColumnNumber { get; set; }
        public List<BETrialBalanceMonthly> PLList { get; set; } = new List<BETrialBalanceMonthly>();

        #endregion
    }
}
