/*
 * Public journal operations that take a JournalMasterContainer supplied by the caller. Each method
 * casts this to IBCJournalInternal and forwards its arguments to the matching internal method,
 * adding fixed flag values where the internal signature needs them. The attributes on each method
 * set the error code and transaction mode that apply to the forwarded call. Modify, Erase, Get and
 * Approve run with TransactionMode.Required; Find and FindTyobo use TransactionMode.Supported.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent {

    /// <summary>
    /// IBCJournal（宣言は IBCJournalInternal.cs）のマスタコンテナを受け取るメソッドです。
    /// 呼び出し元のマスタを引き継ぎ、同じ処理の内部メソッドへ渡します。
    /// </summary>
    public partial class BCJournal {

        /// <summary>
        /// 仕訳の修正処理を行います。
        /// </summary>
        [MethodException(ErrorVerb.BCModify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEJournal> Modify(BEJournal beJournal, JournalMasterContainer journalMasterContainer, JournalLogInfo journalLogInfo) {
            // The fourth argument is always false here, and journalLogInfo is forwarded unchanged.
            return ((IBCJournalInternal)this).ModifyTransactionSupported_Internal(beJournal, journalMasterContainer, journalLogInfo, false);
        }

        /// <summary>
        /// 仕訳の削除処理を行います。
        /// </summary>
        [MethodException(ErrorVerb.BCErase, ErrCode = MethodCode_Erase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult Erase(BEJournal beJournal, JournalMasterContainer journalMasterContainer) {
            // Erase always passes true and false for the internal method's two flag arguments,
            // together with the container.
            return ((IBCJournalInternal)this).Erase_Internal(beJournal, true, journalMasterContainer, false);
        }

        /// <summary>
        /// 仕訳を取得します。
        /// </summary>
        [MethodException(ErrorVerb.BCFind, ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEJournal> Get(int id, bool forUpdate, JournalMasterContainer journalMasterContainer) {
            // Get forwards forUpdate unchanged, so any lock behaviour is decided by Get_Internal.
            return ((IBCJournalInternal)this).Get_Internal(id, forUpdate, journalMasterContainer);
        }

        /// <summary>
        /// 仕訳を検索します。
        /// </summary>
        [MethodException(ErrorVerb.BCFind, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEJournal>> Find(BEInputSlipCondition beInputSlipCondition, bool requiredSelectJournalHeaderId, JournalMasterContainer journalMasterContainer) {
            // Find shares MethodCode_Find with FindTyobo, so errors from either method carry the
            // same code.
            return ((IBCJournalInternal)this).Find_Internal(beInputSlipCondition, requiredSelectJournalHeaderId, journalMasterContainer);
        }

        /// <summary>
        /// 仕訳を検索します（帳簿用）。
        /// </summary>
        [MethodException(ErrorVerb.BCFind, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEJournal>> FindTyobo(BEInputSlipCondition beInputSlipCondition, bool requiredSelectJournalHeaderId, JournalMasterContainer journalMasterContainer) {
            // FindTyobo takes the same arguments as Find but forwards them to FindTyobo_Internal.
            return ((IBCJournalInternal)this).FindTyobo_Internal(beInputSlipCondition, requiredSelectJournalHeaderId, journalMasterContainer);
        }

        /// <summary>
        /// 仕訳の承認処理を行います。
        /// </summary>
        [MethodException(ErrorVerb.BCModify, ErrCode = MethodCode_Approve + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEJournalApprove> Approve(BEJournalApprove beJournalApprove, bool applove, JournalMasterContainer journalMasterContainer) {
            // The flag parameter is spelled applove and is passed through unchanged.
            return ((IBCJournalInternal)this).Approve_Internal(beJournalApprove, applove, journalMasterContainer);
        }
    }
}
