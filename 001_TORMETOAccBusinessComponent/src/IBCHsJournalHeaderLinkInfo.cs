/*
 * Declares the BEHsJournalHeaderLinkInfo contract: public create, find and batch create. An
 * assembly-only extension adds ModifyEntry_Internal and PrepareHsIntroduction_Internal, both keyed
 * by an hsId.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    public interface IBCHsJournalHeaderLinkInfo
    {
        BusinessEntityResult<BEHsJournalHeaderLinkInfo> Create(BEHsJournalHeaderLinkInfo beHsJournalHeaderLinkInfo);
                       
        BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>> Find(BEHsJournalHeaderLinkInfoCondition beCondition);
                
        BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>> BatchCreate(List<BEHsJournalHeaderLinkInfo> beHsJournalHeaderLinkInfoList);
    }

    internal interface IBCHsJournalHeaderLinkInfoInternal : IBCHsJournalHeaderLinkInfo
    {
        AccBusinessResult ModifyEntry_Internal(int hsId);

        /// <summary>
        /// Takes an hsId plus a rePrepare flag, whereas IBCHs.PrepareHsIntroduction takes a whole
        /// BEHs.
        /// </summary>
        BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>> PrepareHsIntroduction_Internal(int hsId, bool rePrepare);
    }
}
