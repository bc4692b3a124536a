/*
 * Handles transaction detail key records through IBCTransactionDetailKeyInternal: single-entity
 * create, modify and erase, a find by condition, and key ID assignment over a batch. Every method
 * is a pass-through that builds a BusinessComponentTransactionDetailKey method context from its
 * method code and arguments, then returns what Execute gives back. The class keeps no state
 * between calls. Because the members are explicit interface implementations, callers must hold an
 * IBCTransactionDetailKeyInternal reference to reach them.
 */
using TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal
{
    [ExceptionContext("取引明細キー", "BCTDK", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.CallerShared)]
    [OperationLogContext]
    internal class BCTransactionDetailKey : ContextBoundObject, IBCTransactionDetailKeyInternal
    {
        #region メソッドC1: 追加メソッド
        [MethodException(ExceptionVerbType.Create, ErrCode = "BCTDK010900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<BETransactionDetailKey> IBCTransactionDetailKeyInternal.Create_Internal(BETransactionDetailKey target)
        {
            var context = new BusinessComponentTransactionDetailKey.CreateMethodContext(MethodCode_Create, target);
            return context.Execute();
        }
        #endregion

        #region メソッドC2: 更新メソッド
        [MethodException(ExceptionVerbType.Modify, ErrCode = "BCTDK020900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<BETransactionDetailKey> IBCTransactionDetailKeyInternal.Modify_Internal(BETransactionDetailKey target)
        {
            var context = new BusinessComponentTransactionDetailKey.ModifyMethodContext(MethodCode_Modify, target);
            return context.Execute();
        }
        #endregion

        #region メソッドC3: 削除メソッド
        [MethodException(ExceptionVerbType.Erase, ErrCode = "BCTDK030900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessResult IBCTransactionDetailKeyInternal.Erase_Internal(BETransactionDetailKey target)
        {
            // Erase returns a BusinessResult rather than an entity result, so no entity comes back
            // to the caller.
            var context = new BusinessComponentTransactionDetailKey.EraseMethodContext(MethodCode_Erase, target);
            return context.Execute();
        }
        #endregion

        #region メソッドC5: 取得メソッド
        [MethodException(ExceptionVerbType.Find, ErrCode = "BCTDK050900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BETransactionDetailKey>> IBCTransactionDetailKeyInternal.Find_Internal(BETransactionDetailKeyCondition condition)
        {
            var context = new BusinessComponentTransactionDetailKey.FindMethodContext(MethodCode_Find, condition);
            return context.Execute();
        }
        #endregion

        #region メソッドW1: ID採番処理
        [MethodException(ExceptionVerbType.Create, ErrCode = "BCTDK601900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BETransactionDetailKey>> IBCTransactionDetailKeyInternal.AssignKeyId_Internal(IEnumerable<BETransactionDetailKey> targets)
        {
            // The batch is handed over as one IEnumerable and is never enumerated here. A lazy
            // sequence is therefore first read inside AssignKeyIdMethodContext.
            var context = new BusinessComponentTransactionDetailKey.AssignKeyIdMethodContext(MethodCode_AssignKeyId, targets);
            return context.Execute();
        }
        #endregion

        #region MethodCode Constant
        /// <summary>
        /// These method codes are handed to the contexts. Each ErrCode above is its code with 900
        /// appended, so BCTDK601 gives BCTDK601900, and the BCTDK prefix matches the
        /// ExceptionContext abbreviation.
        /// </summary>
        private const string MethodCode_Create = "BCTDK010";
        private const string MethodCode_Modify = "BCTDK020";
        private const string MethodCode_Erase = "BCTDK030";
        private const string MethodCode_Find = "BCTDK050";
        private const string MethodCode_AssignKeyId = "BCTDK601";
        #endregion
    }
}
