using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// BankTransferRequestForm のデータアクセスです。
    /// </summary>
    public class DABankTransferRequestForm : DAAccBase
    {
        /// <summary>GetDetailList</summary>
        public List<BEBankTransferRequestFormDetail> GetDetailList(List<BEJournalBookId> journalBookIdList) => throw NotFilled(nameof(GetDetailList));

        /// <summary>GetHeaderList</summary>
        public List<BEBankTransferRequestFormHeader> GetHeaderList(List<BEJournalBookId> journalBookIdList) => throw NotFilled(nameof(GetHeaderList));

        /// <summary>SelectBankTransferIdList</summary>
        public List<int> SelectBankTransferIdList(BEBankTransferRequestFormCondition bankTransferRequestFormCondition) => throw NotFilled(nameof(SelectBankTransferIdList));

        /// <summary>SelectIdList</summary>
        public List<BEJournalBookId> SelectIdList(BEBankTransferRequestFormCondition bankTransferRequestFormCondition) => throw NotFilled(nameof(SelectIdList));

        /// <summary>SelectJournalBookIdListForPreviousArea</summary>
        public List<BEJournalBookId> SelectJournalBookIdListForPreviousArea(BEBankTransferRequestFormCondition bankTransferRequestFormCondition) => throw NotFilled(nameof(SelectJournalBookIdListForPreviousArea));

        /// <summary>SelectJournalBookIdListForThisArea</summary>
        public List<BEJournalBookId> SelectJournalBookIdListForThisArea(BEBankTransferRequestFormCondition bankTransferRequestFormCondition) => throw NotFilled(nameof(SelectJournalBookIdListForThisArea));
    }
}
