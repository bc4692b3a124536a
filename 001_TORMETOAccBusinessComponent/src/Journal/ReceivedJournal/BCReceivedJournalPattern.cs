/*
 * Provides create, modify, erase, find and bulk-update operations for received journal patterns
 * behind IBCReceivedJournalPatternInternal. Each method only builds the matching
 * BusinessComponentReceivedJournalPattern method context from its method code and the caller's
 * arguments, then returns the result of Execute. Any validation or data access therefore belongs
 * to those contexts and not to this class, which keeps no state between calls. The nested
 * DbConstraints class holds database constraint names as string constants.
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
    [ExceptionContext("受入仕訳設定", "BCRJP", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.CallerShared)]
    [OperationLogContext]
    internal class BCReceivedJournalPattern : ContextBoundObject, IBCReceivedJournalPatternInternal
    {
        /// <summary>
        /// Holds two database constraint names, one unique key and one foreign key. Each constant's
        /// value is spelled the same as its identifier. The class is internal, so other types in
        /// this assembly can compare against these names.
        /// </summary>
        internal static class DbConstraints
        {
            public const string UK_ReceivedJournalPattern_TransactionDetailKeyId = "UK_ReceivedJournalPattern_TransactionDetailKeyId";
            public const string FK_ReceivedJournalPattern_TransactionDetailKeyId = "FK_ReceivedJournalPattern_TransactionDetailKeyId";
        }

        #region メソッドC1: 追加メソッド
        [MethodException(ExceptionVerbType.Create, ErrCode = "BCRJP010900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<BEReceivedJournalPattern> IBCReceivedJournalPatternInternal.Create_Internal(BEReceivedJournalPattern target)
        {
            var context = new BusinessComponentReceivedJournalPattern.CreateMethodContext(MethodCode_Create, target);
            return context.Execute();
        }
        #endregion

        #region メソッドC2: 更新メソッド
        [MethodException(ExceptionVerbType.Modify, ErrCode = "BCRJP020900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<BEReceivedJournalPattern> IBCReceivedJournalPatternInternal.Modify_Internal(BEReceivedJournalPattern target)
        {
            var context = new BusinessComponentReceivedJournalPattern.ModifyMethodContext(MethodCode_Modify, target);
            return context.Execute();
        }
        #endregion

        #region メソッドC3: 削除メソッド
        /// <summary>
        /// Erase returns a plain BusinessResult rather than an entity result, so callers get no
        /// entity back.
        /// </summary>
        [MethodException(ExceptionVerbType.Erase, ErrCode = "BCRJP030900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessResult IBCReceivedJournalPatternInternal.Erase_Internal(BEReceivedJournalPattern target)
        {
            var context = new BusinessComponentReceivedJournalPattern.EraseMethodContext(MethodCode_Erase, target);
            return context.Execute();
        }
        #endregion

        #region メソッドC5: 取得メソッド
        [MethodException(ExceptionVerbType.Find, ErrCode = "BCRJP050900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEReceivedJournalPattern>> IBCReceivedJournalPatternInternal.Find_Internal(BEReceivedJournalPatternCondition condition)
        {
            var context = new BusinessComponentReceivedJournalPattern.FindMethodContext(MethodCode_Find, condition);
            return context.Execute();
        }
        #endregion

        #region メソッドC7: マスター連携更新メソッド
        [MethodException(ExceptionVerbType.Modify, ErrCode = "BCRJP951900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEReceivedJournalPattern>> IBCReceivedJournalPatternInternal.UpdateAnnual_Internal(IEnumerable<BEReceivedJournalPattern> targets, IEnumerable<BEKmk> kmkCollection, IEnumerable<BEHojo> hojoCollection, IEnumerable<BEBu> buCollection)
        {
            // The target list and the BEKmk, BEHojo and BEBu collections go to the context
            // unchanged. Any use of those masters is left to UpdateAnnualMethodContext.
            var context = new BusinessComponentReceivedJournalPattern.UpdateAnnualMethodContext(MethodCode_UpdateAnnual, targets, kmkCollection, hojoCollection, buCollection);
            return context.Execute();
        }
        #endregion

        #region メソッドC11: 税区分一括更新メソッド
        [MethodException(ExceptionVerbType.Modify, ErrCode = "BCRJP676900")]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCReceivedJournalPatternInternal.Update8PercentTaxClass_Internal()
        {
            // This method takes no arguments, so which patterns change is decided entirely inside
            // the context. It returns AccBusinessResult rather than BusinessResult or an entity
            // result.
            var context = new BusinessComponentReceivedJournalPattern.Update8PercentTaxClassMethodContext(MethodCode_Update8PercentTaxClass);
            return context.Execute();
        }
        #endregion

        #region MethodCode Constant
        /// <summary>
        /// These method codes are passed to each context. Each ErrCode above is the matching code
        /// followed by 900, for example BCRJP676 and BCRJP676900, so the two read together.
        /// </summary>
        private const string MethodCode_Create = "BCRJP010";
        private const string MethodCode_Modify = "BCRJP020";
        private const string MethodCode_Erase = "BCRJP030";
        private const string MethodCode_Find = "BCRJP050";
        private const string MethodCode_UpdateAnnual = "BCRJP951";
        private const string MethodCode_Update8PercentTaxClass = "BCRJP676";
        #endregion

    }
}
