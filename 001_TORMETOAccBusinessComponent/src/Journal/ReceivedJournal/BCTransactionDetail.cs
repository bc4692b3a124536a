/*
 * Offers transaction detail lookup and bulk status editing through IBCTransactionDetailInternal.
 * Each call wraps its arguments in a BusinessComponentTransactionDetail method context and returns
 * that context's Execute result. Find_Internal also forwards an IExternalApiAccessor, so the
 * context receives the accessor together with the condition. BatchModifyStatus_Internal takes and
 * returns BEReceivedJournalStatus lists rather than transaction details.
 */
using TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal
{
    [ExceptionContext("取引明細", "BCTDE", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.CallerShared)]
    [OperationLogContext]
    internal class BCTransactionDetail : ContextBoundObject, IBCTransactionDetailInternal
    {
        #region メソッドC: 取得メソッド
        [MethodException(ExceptionVerbType.Find, ErrCode = "BCTDE050900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BETransactionDetail>> IBCTransactionDetailInternal.Find_Internal(IExternalApiAccessor accessor, BETransactionDetailCondition condition)
        {
            // The accessor is passed through untouched; this class neither creates nor disposes
            // it.
            var context = new BusinessComponentTransactionDetail.FindMethodContext(MethodCode_Find, accessor, condition);
            return context.Execute();
        }
        #endregion

        #region メソッドW8: ステータス一括編集メソッド
        [MethodException(ExceptionVerbType.Create, ErrCode = "BCTDE603900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEReceivedJournalStatus>> IBCTransactionDetailInternal.BatchModifyStatus_Internal(IEnumerable<BEReceivedJournalStatus> entities)
        {
            var context = new BusinessComponentTransactionDetail.BatchModifyStatusMethodContext(MethodCode_BatchModifyStatus, entities);
            return context.Execute();
        }
        #endregion

        #region MethodCode Constant
        /// <summary>
        /// These are the method codes; each ErrCode above is one of them with 900 appended.
        /// </summary>
        private const string MethodCode_Find = "BCTDE050";
        private const string MethodCode_BatchModifyStatus = "BCTDE603";
        #endregion
    }
}
