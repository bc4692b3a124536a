/*
 * Exposes the received journal log operations of IBCReceivedJournalLogInternal as thin
 * pass-throughs. Each method builds a method context from the BusinessComponentReceivedJournalLog
 * family, gives it a method code and the caller's arguments unchanged, and returns whatever
 * Execute yields. The class keeps no state between calls, since its only fields are constants. The
 * exception, logging, session, operation-log and transaction settings are carried by attributes
 * rather than by code in the method bodies. In this file every ErrCode is its method code with 900
 * appended, so BCRJL601 gives BCRJL601900.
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
    [ExceptionContext("受入仕訳ログ", "BCRJL", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.CallerShared)]
    [OperationLogContext]
    internal class BCReceivedJournalLog : ContextBoundObject, IBCReceivedJournalLogInternal
    {
        #region メソッドE: データ登録メソッド
        /// <summary>
        /// These are explicit interface implementations, so the methods can only be reached through
        /// an IBCReceivedJournalLogInternal reference, not through a BCReceivedJournalLog variable.
        /// </summary>
        [MethodException(ExceptionVerbType.Create, ErrCode = "BCRJL601900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEReceivedJournalLog>> IBCReceivedJournalLogInternal.Entry_Internal(IEnumerable<BEReceivedJournalLog> targets)
        {
            var context = new BusinessComponentReceivedJournalLog.EntryMethodContext(MethodCode_Entry, targets);
            return context.Execute();
        }
        #endregion

        #region メソッドR52: 最新の明細番号取得処理
        [MethodException(ExceptionVerbType.Find, ErrCode = "BCRJL052900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<IEnumerable<MLAccountInfo>> IBCReceivedJournalLogInternal.FindLatestDetailId_Internal(BEReceivedJournalLogCondition condition)
        {
            var context = new BusinessComponentReceivedJournalLog.FindLatestDetailIdMethodContext(MethodCode_FindLatestDetailId, condition);
            return context.Execute();
        }
        #endregion

        #region メソッドC5: 取得メソッド
        [MethodException(ExceptionVerbType.Find, ErrCode = "BCRJL050900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEReceivedJournalLog>> IBCReceivedJournalLogInternal.Find_Internal(BEReceivedJournalLogCondition condition)
        {
            var context = new BusinessComponentReceivedJournalLog.FindMethodContext(MethodCode_Find, condition);
            return context.Execute();
        }
        #endregion

        #region メソッドC5: 最新の対象キー情報別の取得メソッド
        [MethodException(ExceptionVerbType.Find, ErrCode = "BCRJL050900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEReceivedJournalLog>> IBCReceivedJournalLogInternal.FindLatestEachKey_Internal(IEnumerable<int> keyIds)
        {
            // This lookup reuses MethodCode_Find and the same ErrCode as Find_Internal. Its
            // context therefore carries exactly the same codes as the plain find.
            var context = new BusinessComponentReceivedJournalLog.FindLatestEachKeyMethodContext(MethodCode_Find, keyIds);
            return context.Execute();
        }
        #endregion

        #region メソッドC7: マスター連携更新メソッド
        [MethodException(ExceptionVerbType.Modify, ErrCode = "BCRJL951900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEReceivedJournalLog>> IBCReceivedJournalLogInternal.UpdateAnnual_Internal(IEnumerable<BEReceivedJournalLog> targets, IEnumerable<BEKmk> kmkCollection, IEnumerable<BEHojo> hojoCollection, IEnumerable<BEBu> buCollection)
        {
            // The target list and the three master collections go straight to the context; they
            // are neither checked nor copied here.
            var context = new BusinessComponentReceivedJournalLog.UpdateAnnualMethodContext(MethodCode_UpdateAnnual, targets, kmkCollection, hojoCollection, buCollection);
            return context.Execute();
        }
        #endregion

        #region MethodCode Constant
        /// <summary>
        /// These method codes are handed to the contexts. Each one is the prefix of the matching
        /// ErrCode, and its BCRJL part matches the ExceptionContext abbreviation.
        /// </summary>
        private const string MethodCode_Entry = "BCRJL601";
        private const string MethodCode_FindLatestDetailId = "BCRJL052";
        private const string MethodCode_Find = "BCRJL050";
        private const string MethodCode_UpdateAnnual = "BCRJL951";
        #endregion
    }
}
