using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// JournalCheckList のデータアクセスです。
    /// </summary>
    public class DAJournalCheckList : DAAccBase
    {
        /// <summary>SelectCheckList</summary>
        public List<BEJournalCheckListHeader> SelectCheckList(CheckListType checkListType, BEAccCondition accCondition, JournalNumberMode journalNumberMode) => throw NotFilled(nameof(SelectCheckList));

        /// <summary>SelectReverseCheckList</summary>
        public List<BEJournalCheckListHeader> SelectReverseCheckList(List<int> intList) => throw NotFilled(nameof(SelectReverseCheckList));

        /// <summary>SelectHistoryList</summary>
        public List<BEJournalCheckListHeader> SelectHistoryList(int journalHeaderId) => throw NotFilled(nameof(SelectHistoryList));
    }
}
