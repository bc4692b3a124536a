/*
 * Returns a funds journal book as a flat list of detail rows and a list of journal headers.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIFundsJournalBookJournalResult です。</summary>
    [Serializable]
    public class BIFundsJournalBookJournalResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIFundsJournalBookJournalResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Unlike the cash flow check list result, DetailList here is flat, so details are not
        /// grouped per header by the list shape.
        /// </summary>
        public List<BEFundsJournalBookDetail> DetailList { get; set; } = new List<BEFundsJournalBookDetail>();
        public List<BEJournalBookHeader> HeaderList { get; set; } = new List<BEJournalBookHeader>();

        #endregion
    }
}
