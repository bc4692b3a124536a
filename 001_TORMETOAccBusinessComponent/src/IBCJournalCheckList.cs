/*
 * Declares journal check list lookups that each return BEJournalCheckListHeader lists. They work
 * by CheckListType and condition, as history for one id, as reverse lists for header ids, and as
 * the previous list for a condition.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    public interface IBCJournalCheckList
    {
        BusinessEntityResult<List<BEJournalCheckListHeader>> FindList(CheckListType type, BEAccCondition beCondition);

        BusinessEntityResult<List<BEJournalCheckListHeader>> GetHistoryList(int id);

        BusinessEntityResult<List<BEJournalCheckListHeader>> FindReverseList(List<int> headerIdList);

        BusinessEntityResult<List<BEJournalCheckListHeader>> FindPreviousList(BEAccCondition beCondition);
    }
}
