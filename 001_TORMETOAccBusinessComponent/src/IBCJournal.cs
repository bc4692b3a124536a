/*
 * Declares the journal component contract around BEInputSlip. It includes create, modify, erase,
 * find and get, along with find variants that return headers, id lists, neighbors, trade and
 * allocation search results. It also covers approval, label and stamp changes, bank transfer
 * state, and a parallel set of book-form methods on BEInputSlipForBooks. Previous-year lookups
 * such as FindPrevious, FindPreviousNeighbor, GetPrevious and the GetPrevious lists largely mirror
 * the current-year calls.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    public partial interface IBCJournal
    {
        BusinessIntResult GetCountFCInfo(BEInputSlipFCInfoCondition beCondition);

        BusinessEntityResult<EntityDataCount> GetDataCount();

        BusinessEntityResult<EntityDataCount> GetDeletedDataCount();

        BusinessIntResult GetLastJournalDate();

        BusinessEntityResult<List<string>> GetInputModuleName();

        BusinessEntityResult<BEJournalApprovalLevel> GetHighestApprovalLevel();

        /// <summary>
        /// The bool applove is passed separately from the BEJournalApprove entity. ModifyLabel and
        /// ModifyStamp below each take a BEXComp along with their entity.
        /// </summary>
        BusinessEntityResult<BEJournalApprove> Approve(BEJournalApprove beJournalApprove, bool applove);

        BusinessEntityResult<BEJournalLabel> ModifyLabel(BEJournalLabel beJournalLabel, BEXComp beXComp);

        BusinessEntityResult<BEJournalStamp> ModifyStamp(BEJournalStamp beJournalStamp, BEXComp beXComp);

        /// <summary>
        /// Takes four id lists (journal header ids and journal data ids, for the current area and
        /// for the previous area) and a single BankTransferState for the call.
        /// </summary>
        BusinessResult UpdateBankTransferState(List<int> journalHeaderIdList, List<int> journalDataIdList, List<int> previousAreaJournalHeaderIdList, List<int> previousAreaJournalDataIdList, BankTransferState transferState);

        /// <summary>
        /// writeLog is the only option besides the BEJournal list.
        /// </summary>
        BusinessResult UnSafeTransfer(List<BEJournal> beJournalList, bool writeLog);

        BusinessResult<List<int>> GetInputUserList();

        BusinessResult<List<int>> GetApprovalUserListList();

        // 前年度システムの日記情報の取得

        BusinessEntityResult<List<string>> GetPreviousInputModuleName();

        BusinessResult<List<int>> GetPreviousInputUserList();

        BusinessResult<List<int>> GetPreviousApprovalUserList();

        BusinessEntityResult<BEInputSlip> Create(BEInputSlip beInputSlip);

        /// <summary>
        /// ModifyToBooks takes the same beforeLocked flag next to its book-form slip.
        /// </summary>
        BusinessEntityResult<BEInputSlip> Modify(BEInputSlip beInputSlip, bool beforeLocked);

        BusinessResult Erase(BEInputSlip beInputSlip);

        BusinessEntityResult<List<BEInputSlip>> Find(BEInputSlipCondition beInputSlipCondition);

        BusinessEntityResult<List<BESlipRow>> FindSlipRowConsiderUnspecifiedHojo(BESlipRowCondition beSlipRowCondition);

        BusinessEntityResult<List<BEInputSlip>> FindPrevious(BEInputSlipCondition beInputSlipCondition);

        BusinessEntityResult<BEInputSlip> FindNeighbor(BEInputSlipCondition beCondition);

        BusinessEntityResult<List<BEInputSlipHeader>> FindHeader(BEInputSlipCondition beCondition);

        BusinessEntityResult<List<BEJournalSearchResult>> Find_Trade(BEInputSlipCondition beCondition);

        BusinessEntityResult<List<BEJournalSearchResult>> Find_Allocation(BEInputSlipCondition beCondition);

        BusinessEntityResult<BIJournalIdListResult> FindIdList(BEInputSlipCondition beCondition);

        /// <summary>
        /// Find_Tyobo and FindForBooks take the same id list, kmkId, hojoId and buId, but return
        /// BEInputSlip and BEInputSlipForBooks respectively.
        /// </summary>
        BusinessEntityResult<List<BEInputSlip>> Find_Tyobo(List<int> idList, int kmkId, int hojoId, int buId);

        BusinessEntityResult<BEInputSlip> FindPreviousNeighbor(BEInputSlipCondition beCondition);

        BusinessEntityWithLockResult<BEInputSlip> Get(int id, bool forUpdate);

        BusinessEntityResult<BEInputSlip> GetPrevious(int id);

        /// <summary>
        /// Returns BEInputSlipResultList instead of a BusinessEntityResult, like
        /// IBCHojo.BatchCreate.
        /// </summary>
        BEInputSlipResultList CreateHsJournal(List<BEInputSlip> beInputSlipList);

        // 出納帳（案）

        BusinessEntityResult<List<BEInputSlipForBooks>> FindForBooks(List<int> idList, int kmkId, int hojoId, int buId);

        BusinessEntityResult<BEInputSlipForBooks> CreateToBooks(BEInputSlipForBooks inputSlip);

        BusinessEntityResult<BEInputSlipForBooks> ModifyToBooks(BEInputSlipForBooks inputSlip, bool beforeLocked);

        BusinessResult EraseToBooks(BEInputSlipForBooks inputSlip);

        /// <summary>
        /// Unlike Get, this needs a mainDrCrMode as well as the id and forUpdate flag.
        /// </summary>
        BusinessEntityWithLockResult<BEInputSlipForBooks> GetForBooks(int id, DrCrMode mainDrCrMode, bool forUpdate);
    }
}
