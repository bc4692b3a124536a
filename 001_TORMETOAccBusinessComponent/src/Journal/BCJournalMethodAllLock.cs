/*
 * Defines the business constraints that run against a method context before journal slips are
 * modified or deleted. Each Check casts the context to the interfaces it needs and, when a rule is
 * broken, records a coded error through SetConstraintError and returns. The lock and deleted-slip
 * checks throw an argument exception when the context lacks the interfaces they need, while the
 * two unspecified-data checks simply return in that case. The lock constraints lock all resources
 * through LockAll, and the deleted-slip constraint reloads the slip headers to confirm they exist
 * and are still live.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 仕訳修正系コンポーネント(全トランザクション時)
    /// </summary>
    public class ConstraintInputSlipBeginBatchLock : IBusinessConstraint
    {
        #region IConstraint メンバ

        /// <summary>
        /// Only a null Targets list skips locking; an empty list still goes on to LockAll. Any
        /// outcome other than a completed call that reports IsLocked is treated as a lock held by
        /// another user.
        /// </summary>
        public void Check(BCMethodContext methodContext)
        {
            ICollectionMethodContext<BEInputSlip> ic = methodContext as ICollectionMethodContext<BEInputSlip>;
            ILockResultsMethodContext lockCtx = methodContext as ILockResultsMethodContext;
            if ((null == ic) || (null == lockCtx)) throw AccExceptionFactory.CreateArgumentException("methodContext");

            if (ic.Targets == null)
            {
                return;     //回帰テスト用
            }

            //リソースロックの取得
            BIExclusiveRecordResult lockResults = lockCtx.LockAll();
            // The message names the user of the first exclusive record returned, looked up through
            // BCCommonSystemUser, and a failed lock call is reported the same way as a lock held
            // elsewhere, with code 002.
            if ((lockResults.Status != BusinessStatus.Completed) || (!lockResults.IsLocked))
            {
                // 他ユーザーがロック中
                methodContext.SetConstraintError("002",
                ErrorMessageConstraint.GetLockMessage1("仕訳", new BCCommonSystemUser().GetUserName_Internal(lockResults.ExclusiveRecords[0].UserId)));
                return;
            }
        }

        #endregion
    }

    /// <summary>
    /// Checks that every slip to be modified or deleted still has a live header in storage; Modify
    /// only chooses the verb inserted into the logically-deleted message.
    /// </summary>
    public class ConstraintDeletedSlips : IBusinessConstraint
    {
        #region フィールド定義

        /// <summary>
        /// エラーメッセージ。（指定された入力モジュール以外の仕訳を修正・削除しようとした）
        /// </summary>
        private const string ErrorMessage = "指定された入力モジュール以外の仕訳は{0}できません。";

        /// <summary>
        /// エラーメッセージ。（論理削除された仕訳を修正・削除しようとした）
        /// </summary>
        private const string ErrorMessageLogicalDeleted = "要求された仕訳がすでに修正または削除されているため{0}できません。";

        #endregion

        #region プロパティ

        /// <summary>
        /// 修正操作かどうかを取得・設定する。
        /// </summary>
        private bool Modify { get; set; }

        #endregion

        #region コンストラクタ/デストラクタ

        public ConstraintDeletedSlips(bool modify)
        {
            this.Modify = modify;
        }

        #endregion

        #region publicメソッド

        public void Check(BCMethodContext methodContext)
        {
            IRetrieveInputSlipHeadersMethodContext ic = methodContext as IRetrieveInputSlipHeadersMethodContext;
            ICollectionMethodContext<BEInputSlip> icCol = methodContext as ICollectionMethodContext<BEInputSlip>;
            if ((ic == null) || (icCol == null)) throw AccExceptionFactory.CreateArgumentException("methodContext");

            if ((icCol.Targets == null) || (icCol.Targets.Count == 0))
            {
                return;
            }

            string operation = this.Modify ? "修正" : "削除";
           
            // The query is deferred, so Distinct and the Count below enumerate Targets again; each
            // slip needs a non-null InputSlipHeader here.
            IEnumerable<int> headerIdList = from beInputSlip in icCol.Targets select beInputSlip.InputSlipHeader.Id;
            headerIdList = headerIdList.Distinct();
            // When header retrieval returns false, this check returns without setting a constraint
            // error of its own.
            if (!ic.RetrieveHeaders(headerIdList))
            {
                return;
            }

            // Duplicate IDs were collapsed, so this compares distinct requested IDs to headers
            // found: slips with header IDs 5, 5 and 7 give two IDs, and if only header 5 comes
            // back, 2 differs from 1 and error 003 reports the journal as missing.
            if (headerIdList.Count() != ic.InputSlipHeaders.Count())
            {
                methodContext.SetConstraintError("003", ErrorMessageConstraint.GetNotExistMessage1("仕訳"));
                return;
            }

            // A header marked as modified or deleted has already been superseded, so the same code
            // 003 is set with the operation verb filled into the message.
            if (ic.InputSlipHeaders.Any(header => header.State == JournalState.MarkAsModified || header.State == JournalState.MarkAsDeleted))
            {
                methodContext.SetConstraintError("003", string.Format(ConstraintDeletedSlips.ErrorMessageLogicalDeleted, operation));
                return;
            }
        }

        #endregion
    }

    #region 仕訳修正系コンポーネント(レコードロック有)

    /// <summary>
    /// 仕訳修正系コンポーネント(レコードロック有)権限チェック呼ばない版
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class ConstraintInputSlipBeginAllLock<T> : IBusinessConstraint where T : BusinessEntityBase
    {
        #region IConstraint メンバ

        /// <summary>
        /// Unlike the batch lock above, an empty Targets list also skips locking, and an Error
        /// status from LockAll is passed on with the lock result's own code and message instead of
        /// the lock-held message.
        /// </summary>
        public void Check(BCMethodContext methodContext)
        {
            ICollectionMethodContext<T> mc = methodContext as ICollectionMethodContext<T>;
            ILockResultsMethodContext lockCtx = methodContext as ILockResultsMethodContext;
            if ((null == mc) || (null == lockCtx)) throw AccExceptionFactory.CreateArgumentException("methodContext");

            if ((mc.Targets == null) || (mc.Targets.Count == 0))
            {
                return;     //回帰テスト用
            }

            var lockResults = lockCtx.LockAll();                               //リソースロックの取得
            if (lockResults.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(lockResults.ErrorCode, lockResults.ErrorMessage);
                return;
            }
            // Reached only with a non-error status; the holder's name again comes from the first
            // exclusive record.
            if (!lockResults.IsLocked)
            {// 他ユーザーがロック中
                methodContext.SetConstraintError("002",
                ErrorMessageConstraint.GetLockMessage1("仕訳", new BCCommonSystemUser().GetUserName_Internal(lockResults.ExclusiveRecords[0].UserId)));
                return;
            }
        }

        #endregion
    }


    #endregion

    #region 追加

    /// <summary>
    /// リクエスト時の引数が不正（伝票IDを指定していない）でないか検証するための制約です。
    /// 先にサーバ検査を行っている場合はエラーが発生しえないチェック項目になります。
    /// </summary>
    public class ConstraintUnspecifiedId : IBusinessConstraint
    {
        /// <summary>
        /// A missing context or Targets list is not an error here. All returns true on an empty
        /// list, so only a slip with a null header or a header Id of 0 sets error 529.
        /// </summary>
        public void Check(BCMethodContext methodContext)
        {
            ICollectionMethodContext<BEInputSlip> ic = methodContext as ICollectionMethodContext<BEInputSlip>;
            if ((null == ic) || (null == ic.Targets))
            {
                return;
            }

            if (ic.Targets.All(beInputSlip => ((beInputSlip.InputSlipHeader != null) && (beInputSlip.InputSlipHeader.Id != 0))))
            {
                return;
            }

            methodContext.SetConstraintError("529", "伝票IDを指定していない仕訳が含まれているためロックできません。");
        }
    }

    /// <summary>
    /// リクエスト時の引数が不正（伝票明細を指定していない）でないか検証するための制約です。
    /// 先にサーバ検査を行っている場合はエラーが発生しえないチェック項目になります。
    /// </summary>
    public class ConstraintUnspecifiedInputSlipData : IBusinessConstraint
    {
        public void Check(BCMethodContext methodContext)
        {
            ICollectionMethodContext<BEInputSlip> ic = methodContext as ICollectionMethodContext<BEInputSlip>;
            if ((null == ic) || (null == ic.Targets))
            {
                return;
            }

            // Error 533 is set when any slip has a null or empty InputSlipDataList; an empty
            // Targets list passes.
            if (ic.Targets.All(beInputSlip => ((beInputSlip.InputSlipDataList != null) && (beInputSlip.InputSlipDataList.Count > 0))))
            {
                return;
            }

            methodContext.SetConstraintError("533", "伝票明細を指定していない仕訳が含まれているためロックできません。");
        }
    }

    #endregion
}
