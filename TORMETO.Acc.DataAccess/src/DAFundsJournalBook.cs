using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// FundsJournalBook のデータアクセスです。
    /// </summary>
    public class DAFundsJournalBook : DAAccBase
    {
        /// <summary>ExistsJournal_CashFlow</summary>
        public bool ExistsJournal_CashFlow(BEFundsJournalBookIdListCondition fundsJournalBookIdListCondition, List<int> intList, List<int> intList2) => throw NotFilled(nameof(ExistsJournal_CashFlow));

        /// <summary>ExistsJournal_Financing</summary>
        public bool ExistsJournal_Financing(BEFundsJournalBookIdListCondition fundsJournalBookIdListCondition, List<int> intList) => throw NotFilled(nameof(ExistsJournal_Financing));

        /// <summary>GetDetailList_CashFlow</summary>
        public List<BEFundsJournalBookDetail> GetDetailList_CashFlow(List<BEFundsJournalDataId> fundsJournalDataIdList) => throw NotFilled(nameof(GetDetailList_CashFlow));

        /// <summary>GetDetailList_Financing</summary>
        public List<BEFundsJournalBookDetail> GetDetailList_Financing(List<BEFundsJournalDataId> fundsJournalDataIdList) => throw NotFilled(nameof(GetDetailList_Financing));

        /// <summary>GetHeaderList</summary>
        public List<BEJournalBookHeader> GetHeaderList(List<BEFundsJournalDataId> fundsJournalDataIdList) => throw NotFilled(nameof(GetHeaderList));

        /// <summary>SelectFundsItemIdList_CashFlow</summary>
        public List<int> SelectFundsItemIdList_CashFlow(BEFundsJournalBookIdListCondition fundsJournalBookIdListCondition) => throw NotFilled(nameof(SelectFundsItemIdList_CashFlow));

        /// <summary>SelectFundsItemIdList_Financing</summary>
        public List<int> SelectFundsItemIdList_Financing(BEFundsJournalBookIdListCondition fundsJournalBookIdListCondition) => throw NotFilled(nameof(SelectFundsItemIdList_Financing));

        /// <summary>SelectIdList_CashFlow</summary>
        public List<BEFundsJournalDataId> SelectIdList_CashFlow(BEFundsJournalBookIdListCondition fundsJournalBookIdListCondition) => throw NotFilled(nameof(SelectIdList_CashFlow));

        /// <summary>SelectIdList_Financing</summary>
        public List<BEFundsJournalDataId> SelectIdList_Financing(BEFundsJournalBookIdListCondition fundsJournalBookIdListCondition) => throw NotFilled(nameof(SelectIdList_Financing));
    }
}
