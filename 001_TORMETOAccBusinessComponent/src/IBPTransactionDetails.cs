/*
 * Public contract that pairs a condition search over transaction details with slip creation from
 * BEReceivedJournal entries.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    public interface IBPTransactionDetails
    {
        /// <summary>
        /// [BPTransactionDetails] 指定した条件に合致する入金取引・出金取引の一覧を返します。
        /// </summary>
        /// <param name="accessor">取引登録担当者名称等の外部コード名称を取得するインターフェース。セットしていない場合、名称は返りません。</param>
        /// <param name="condition">検索条件。</param>
        /// <returns>入金取引・出金取引一覧。</returns>
        BusinessEntityResult<BETransactionDetails> Find(IExternalApiAccessor accessor, BETransactionDetailsCondition condition);
        /// <summary>
        /// Accepts any IEnumerable of BEReceivedJournal and returns a dedicated
        /// ReceivedJournalCreateSlipResult rather than a BusinessEntityResult.
        /// </summary>
        ReceivedJournalCreateSlipResult CreateSlip(IEnumerable<BEReceivedJournal> targets);
    }
}
