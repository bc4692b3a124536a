/*
 * Public entry point for reading transaction details and for creating slips from received
 * journals, implementing IBPTransactionDetails. Find forwards an IExternalApiAccessor and a
 * condition to a BusinessProcessTransactionDetail context and returns one BETransactionDetails
 * entity. CreateSlip hands a set of BEReceivedJournal to another context and returns a
 * ReceivedJournalCreateSlipResult. In both methods the result comes from Execute on a newly built
 * context.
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
    /// <summary>
    /// 取引明細
    /// </summary>
    [ExceptionContext("取引明細", "BPTDE", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.CallerShared)]
    [OperationLogContext]
    public class BPTransactionDetails : ContextBoundObject, IBPTransactionDetails
    {
        #region メソッドC1: 取得メソッド
        /// <summary>
        /// 条件に合致する全てのレコードを取得する
        /// </summary> 
       [MethodException(ExceptionVerbType.Find, ErrCode = "BPTDE050900")]
       [TransactionSupport(TransactionMode.Required)]
       public BusinessEntityResult<BETransactionDetails> Find(IExternalApiAccessor accessor, BETransactionDetailsCondition condition)
       {
           var context = new BusinessProcessTransactionDetail.FindMethodContext(MethodCode_Find, accessor, condition);
           return context.Execute();
       }
        #endregion

        #region メソッドP601: 仕訳作成処理
        /// <summary>
        /// 仕訳作成処理
        /// </summary>
       [MethodException(ExceptionVerbType.Create, ErrCode = "BPTDE601900")]
       [TransactionSupport(TransactionMode.Required)]
       public ReceivedJournalCreateSlipResult CreateSlip(IEnumerable<BEReceivedJournal> targets)
       {
           // The targets enumeration is not read here, so a lazy sequence is first enumerated
           // inside CreateSlipMethodContext.
           var context = new BusinessProcessTransactionDetail.CreateSlipMethodContext(MethodCode_CreateSlip, targets);
           return context.Execute();
       }
        #endregion

        #region MethodCode Constant
        /// <summary>
        /// Each ErrCode above is its method code with 900 appended.
        /// </summary>
        private const string MethodCode_Find = "BPTDE050";
        private const string MethodCode_CreateSlip = "BPTDE601";
        #endregion
    }
}
