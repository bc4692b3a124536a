/*
 * Returns a journal book as a flat list of detail rows plus a list of headers.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIJournalBookResult です。</summary>
    [Serializable]
    public class BIJournalBookResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIJournalBookResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Both lists start empty. Nothing here keeps them in step.
        /// </summary>
        public List<BEJournalBookDetail> DetailList { get; set; } = new List<BEJournalBookDetail>();
        public List<BEJournalBookHeader> HeaderList { get; set; } = new List<BEJournalBookHeader>();

        #endregion
    }
}
