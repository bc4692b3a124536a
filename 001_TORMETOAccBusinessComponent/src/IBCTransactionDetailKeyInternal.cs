/*
 * Internal contract for maintaining BETransactionDetailKey records: single-entity create, modify
 * and erase, a condition-based find, and bulk key assignment.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [TransactionDetailKey] 入金取引・出金取引のキーの作成・照会を行うビジネロジック。
    /// </summary>
    internal interface IBCTransactionDetailKeyInternal
    {
        /// <summary>
        /// Create and Modify return the resulting entity, while Erase returns only a BusinessResult
        /// with no entity.
        /// </summary>
        BusinessEntityResult<BETransactionDetailKey> Create_Internal(BETransactionDetailKey target);
        BusinessEntityResult<BETransactionDetailKey> Modify_Internal(BETransactionDetailKey target);
        BusinessResult Erase_Internal(BETransactionDetailKey target);
        /// <summary>
        /// Condition-based counterpart to the single-entity methods above; the matching keys come
        /// back as a list.
        /// </summary>
        BusinessEntityResult<List<BETransactionDetailKey>> Find_Internal(BETransactionDetailKeyCondition condition);
        /// <summary>
        /// 指定した入金取引・出金取引ごとにキーIDを割り当てて返します。
        /// </summary>
        /// <param name="targets">キーIDを割り当てる入金取引・出金取引。</param>
        /// <returns>割り当てたキーID。</returns>
        BusinessEntityResult<List<BETransactionDetailKey>> AssignKeyId_Internal(IEnumerable<BETransactionDetailKey> targets);
    }
}
