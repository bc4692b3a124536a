using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// JournalBook のデータアクセスです。
    /// </summary>
    public class DAJournalBook : DAAccBase
    {
        /// <summary>GetDetailList</summary>
        public List<BEJournalBookDetail> GetDetailList(List<BEJournalBookId> journalBookIdList, SortOrderTypeFlags sortOrderTypeFlags, JournalNumberMode journalNumberMode, bool forUpdate) => throw NotFilled(nameof(GetDetailList));

        /// <summary>GetHeaderList</summary>
        public List<BEJournalBookHeader> GetHeaderList(List<BEJournalBookId> journalBookIdList, SortOrderTypeFlags sortOrderTypeFlags, JournalNumberMode journalNumberMode) => throw NotFilled(nameof(GetHeaderList));

        /// <summary>SelectUsedKmkId</summary>
        public List<int> SelectUsedKmkId(BEJournalBookIdCondition journalBookIdCondition) => throw NotFilled(nameof(SelectUsedKmkId));

        /// <summary>SelectIdList</summary>
        public List<BEJournalBookId> SelectIdList(BEJournalBookIdCondition journalBookIdCondition, JournalNumberMode journalNumberMode) => throw NotFilled(nameof(SelectIdList));

        /// <summary>SelectIdList</summary>
        public List<BEJournalBookId> SelectIdList(BEAccFindCondition accFindCondition, List<BEAccFindCondition> accFindConditionList, BuManageMode buManageMode, JournalNumberMode arg) => throw NotFilled(nameof(SelectIdList));

        /// <summary>SelectUsedKmkIdAndTaxClassId</summary>
        public List<TaxClassKmkSet> SelectUsedKmkIdAndTaxClassId(BEJournalBookIdCondition journalBookIdCondition) => throw NotFilled(nameof(SelectUsedKmkIdAndTaxClassId));
    }
}
