/*
 * Serializable bundle that groups one BETrialBalanceHeader with its Item rows and Edit rows.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalancePattern です。</summary>
    [Serializable]
    public class BETrialBalancePattern : BusinessEntityBase
    {
        #region コンストラクタ

        public BETrialBalancePattern()
        {
        }

        #endregion

        #region プロパティ

        public List<BETrialBalanceEditItem> Edit { get; set; } = new List<BETrialBalanceEditItem>();
        /// <summary>
        /// Header starts as null, while both lists start empty.
        /// </summary>
        public BETrialBalanceHeader Header { get; set; }
        public List<BETrialBalanceItem> Item { get; set; } = new List<BETrialBalanceItem>();

        #endregion
    }
}
