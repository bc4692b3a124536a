/*
 * One entry row for a journal error message, holding a debit account ID, a credit account ID, the
 * message's ID and a line number. It has no logic of its own.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalErrorMessageEntry です。</summary>
    [Serializable]
    public class BEJournalErrorMessageEntry : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalErrorMessageEntry()
        {
        }

        #endregion

        #region プロパティ

        public int EntryCrKmkId { get; set; }
        public int EntryDrKmkId { get; set; }
        public int JournalErrorMessageId { get; set; }
        public int LineNumber { get; set; }

        #endregion
    }
}
