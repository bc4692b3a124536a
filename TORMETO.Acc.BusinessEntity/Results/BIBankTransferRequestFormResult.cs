/*
 * Collects the bank transfer request forms built in one run, plus the IDs of journals and journal
 * headers to update. Separate ID lists are kept for the PreviousArea journals and headers. All
 * five lists start empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIBankTransferRequestFormResult です。</summary>
    [Serializable]
    public class BIBankTransferRequestFormResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIBankTransferRequestFormResult()
        {
        }

        #endregion

        #region プロパティ

        public List<BEBankTransferRequestForm> BankTransferRequestFormList { get; set; } = new List<BEBankTransferRequestForm>();
        public List<int> UpdateJournalHeaderIdList { get; set; } = new List<int>();
        public List<int> UpdateJournalIdList { get; set; } = new List<int>();
        public List<int> UpdatePreviousAreaJournalHeaderIdList { get; set; } = new List<int>();
        public List<int> UpdatePreviousAreaJournalIdList { get; set; } = new List<int>();

        #endregion
    }
}
