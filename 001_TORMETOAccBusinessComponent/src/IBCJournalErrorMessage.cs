/*
 * Declares the BEJournalErrorMessage contract. It has public create, modify, erase, find, get,
 * code change, cache sync, a per-Kmk count and two batch creates. An assembly-only extension adds
 * entry modification, batch erase and annual update.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    public interface IBCJournalErrorMessage
    {
        BusinessEntityResult<BEJournalErrorMessage> Create(BEJournalErrorMessage beJournalErrorMessage);

        BusinessEntityResult<BEJournalErrorMessage> Modify(BEJournalErrorMessage beJournalErrorMessage);

        BusinessResult Erase(BEJournalErrorMessage beJournalErrorMessage);

        BusinessEntityResult<List<BEJournalErrorMessage>> Find(BEJournalErrorMessageCondition beCondition);

        BusinessEntityWithLockResult<BEJournalErrorMessage> Get(int id, bool forUpdate);

        BusinessIntResult GetCount(BEJournalErrorMessageCondition beCondition);

        BusinessEntityResult<BEJournalErrorMessage> ChangeCode(BEJournalErrorMessage beJournalErrorMessage);

        BusinessIntResult SyncCache();

        /// <summary>
        /// Takes only a kmkId, so each call counts for a single Kmk.
        /// </summary>
        BusinessIntResult GetContainMasterCount(int kmkId);

        BusinessEntityResult<List<BEJournalErrorMessage>> BatchCreate(List<BEJournalErrorMessage> beJournalErrorMessageList);

        /// <summary>
        /// Differs from BatchCreate by the continueInError flag and a
        /// BEJournalErrorMessageResultList return, matching the shape of IBCHojo.BatchCreate.
        /// </summary>
        BEJournalErrorMessageResultList BatchCreateForReceive(List<BEJournalErrorMessage> beJournalErrorMessageList, bool continueInError);
    }

    internal interface IBCJournalErrorMessageInternal : IBCJournalErrorMessage
    {
        AccBusinessResult ModifyEntry_Internal(List<int> idList);

        BusinessResult BatchErase_Internal();

        /// <summary>
        /// Takes the BEKmk list alongside the messages and a reUpdate flag, so the caller needs the
        /// Kmk list before calling.
        /// </summary>
        BusinessEntityResult<List<BEJournalErrorMessage>> UpdateAnnual_Internal(List<BEKmk> beKmkList, List<BEJournalErrorMessage> beJournalErrorMessageList, bool reUpdate);
    }
}
