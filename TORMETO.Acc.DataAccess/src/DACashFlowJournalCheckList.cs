using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// CashFlowJournalCheckList のデータアクセスです。
    /// </summary>
    public class DACashFlowJournalCheckList : DAAccBase
    {
        /// <summary>GetDetailList</summary>
        public List<BECashFlowJournalCheckListDetail> GetDetailList(List<BEJournalBookId> journalBookIdList) => throw NotFilled(nameof(GetDetailList));

        /// <summary>GetHeaderList</summary>
        public List<BEJournalBookHeader> GetHeaderList(List<BEJournalBookId> journalBookIdList) => throw NotFilled(nameof(GetHeaderList));

        /// <summary>IsExist</summary>
        public bool IsExist(BECashFlowJournalCheckListIdListCondition cashFlowJournalCheckListIdListCondition) => throw NotFilled(nameof(IsExist));

        /// <summary>SelectIdList</summary>
        public List<BEJournalBookId> SelectIdList(BECashFlowJournalCheckListIdListCondition cashFlowJournalCheckListIdListCondition) => throw NotFilled(nameof(SelectIdList));
    }
}
