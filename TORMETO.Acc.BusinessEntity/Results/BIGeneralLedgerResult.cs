/*
 * Returns general ledger output as data rows plus header rows.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIGeneralLedgerResult です。</summary>
    [Serializable]
    public class BIGeneralLedgerResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIGeneralLedgerResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// The two lists have distinct element types. Nothing here links a data row to its header.
        /// </summary>
        public List<BEGeneralLedgerData> DataList { get; set; } = new List<BEGeneralLedgerData>();
        public List<BEGeneralLedgerHeader> HeaderList { get; set; } = new List<BEGeneralLedgerHeader>();

        #endregion
    }
}
