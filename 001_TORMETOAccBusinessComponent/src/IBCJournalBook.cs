/*
 * Declares the journal book contract. BEJournalBookId lists are found either by
 * JournalBookFindIdType and condition or by find conditions, and ReadOutput takes such a list with
 * a SortOrderTypeFlags value. Two candidate finders cover stamp accounts and tax accounts.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    public interface IBCJournalBook
    {
        BusinessEntityResult<List<BEJournalBookId>> FindIdList(JournalBookFindIdType type, BEAccCondition beCondition);

        /// <summary>
        /// Takes one BEAccFindCondition plus a list of further BEAccFindCondition values.
        /// </summary>
        BusinessEntityResult<List<BEJournalBookId>> FindIdList_FindCondition(BEAccFindCondition beCondition, List<BEAccFindCondition> beConditionList);

        BIJournalBookResult ReadOutput(List<BEJournalBookId> journalBookIdList, SortOrderTypeFlags sortOrderType, bool isFDReg);

        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidateStampAccounts(BEAccCondition beCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition);

        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidateTaxAccount(BEAccCondition beCondition, TaxClassOutputCondition taxClassOutputCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition);
    }
}
