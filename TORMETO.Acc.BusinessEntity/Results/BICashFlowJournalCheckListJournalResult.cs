/*
 * Returns a cash flow journal check list as journal headers plus detail rows, where the details
 * are grouped into inner lists.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BICashFlowJournalCheckListJournalResult です。</summary>
    [Serializable]
    public class BICashFlowJournalCheckListJournalResult : AccBusinessResult
    {
        #region コンストラクタ

        public BICashFlowJournalCheckListJournalResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// DetailList is a list of lists while HeaderList is flat. Nothing in this class keeps the
        /// outer count equal to the header count.
        /// </summary>
        public List<List<BECashFlowJournalCheckListDetail>> DetailList { get; set; } = new List<List<BECashFlowJournalCheckListDetail>>();
        public List<BEJournalBookHeader> HeaderList { get; set; } = new List<BEJournalBookHeader>();

        #endregion
    }
}
