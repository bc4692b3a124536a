/*
 * Public entry point for received journal pattern maintenance and for fetching a journal pattern
 * selector. Create, modify and erase each take one BEReceivedJournalPattern, and Get takes a
 * selector condition. Every method wraps its input in a BusinessProcessJournalPatternSelector
 * method context with its method code and returns that context's Execute result; the instance
 * keeps no state. Unlike the internal BC classes, this class is public and implements
 * IBPJournalPatternSelector with public methods, so it can be called directly. Each ErrCode is its
 * method code with 900 appended.
 */
using TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal
{
    /// <summary>
    /// 仕訳設定選択
    /// </summary>
    [ExceptionContext("仕訳設定選択", "BPJPS", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.CallerShared)]
    [OperationLogContext]
    public class BPJournalPatternSelector : ContextBoundObject, IBPJournalPatternSelector
    {
        #region メソッドD11: 受入仕訳設定登録メソッド
        /// <summary>
        /// 受入仕訳設定登録メソッド
        /// </summary>
        [MethodException(ExceptionVerbType.Create, ErrCode = "BPJPS010900")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEReceivedJournalPattern> CreateReceivedJournalPattern(BEReceivedJournalPattern target)
        {
            // The target goes to the business-process context exactly as given; this method does
            // nothing else with it.
            var context = new BusinessProcessJournalPatternSelector.CreateReceivedJournalPatternMethodContext(MethodCode_CreateReceivedJournalPattern, target);
            return context.Execute();
        }
        #endregion

        #region メソッドD21: 受入仕訳設定更新メソッド
        /// <summary>
        /// 受入仕訳設定更新メソッド
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = "BPJPS020900")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEReceivedJournalPattern> ModifyReceivedJournalPattern(BEReceivedJournalPattern target)
        {
            var context = new BusinessProcessJournalPatternSelector.ModifyReceivedJournalPatternMethodContext(MethodCode_ModifyReceivedJournalPattern, target);
            return context.Execute();
        }
        #endregion

        #region メソッドD31: 受入仕訳設定削除メソッド
        /// <summary>
        /// 受入仕訳設定削除メソッド
        /// </summary>
        [MethodException(ExceptionVerbType.Erase, ErrCode = "BPJPS030900")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult EraseReceivedJournalPattern(BEReceivedJournalPattern target)
        {
            // Erase returns a BusinessResult, so no entity comes back to the caller.
            var context = new BusinessProcessJournalPatternSelector.EraseReceivedJournalPatternMethodContext(MethodCode_EraseReceivedJournalPattern, target);
            return context.Execute();
        }
        #endregion

        #region メソッドD61: 受入仕訳設定セレクタ取得メソッド
        /// <summary>
        /// 受入仕訳設定セレクタ取得メソッド
        /// </summary>
        [MethodException(ExceptionVerbType.Get, ErrCode = "BPJPS060900")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEJournalPatternSelector> Get(BEJournalPatternSelectorCondition condition)
        {
            // Get is tagged with the Get verb rather than Find, and it yields one
            // BEJournalPatternSelector rather than a list.
            var context = new BusinessProcessJournalPatternSelector.GetMethodContext(MethodCode_Get, condition);
            return context.Execute();
        }
        #endregion

        #region MethodCode Constant
        /// <summary>
        /// These are the method codes; the BPJPS prefix matches the ExceptionContext abbreviation,
        /// and 060 belongs to Get.
        /// </summary>
        private const string MethodCode_CreateReceivedJournalPattern = "BPJPS010";
        private const string MethodCode_ModifyReceivedJournalPattern = "BPJPS020";
        private const string MethodCode_EraseReceivedJournalPattern = "BPJPS030";
        private const string MethodCode_Get = "BPJPS060";
        #endregion
    }
}
