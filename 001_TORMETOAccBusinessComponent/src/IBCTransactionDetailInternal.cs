/*
 * Internal-only contract for searching transaction details and for changing their status in bulk;
 * unlike the other internal interfaces here, it does not extend a public interface.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [TransactionDetail] 入金取引・出金取引の検索を行うビジネルロジック。
    /// </summary>
    internal interface IBCTransactionDetailInternal
    {
        /// <summary>
        /// Takes an IExternalApiAccessor in addition to the search condition and returns the
        /// matches as a list of BETransactionDetail.
        /// </summary>
        BusinessEntityResult<List<BETransactionDetail>> Find_Internal(IExternalApiAccessor accessor, BETransactionDetailCondition condition);

        /// <summary>
        /// 一括で取引ステータス情報を変更します。
        /// </summary>
        /// <param name="entities">変更する入金取引・出金取引の取引ステータス情報。</param>
        /// <returns>[TransactionDetail]</returns>
        BusinessEntityResult<List<BEReceivedJournalStatus>> BatchModifyStatus_Internal(IEnumerable<BEReceivedJournalStatus> entities);
    }
}
