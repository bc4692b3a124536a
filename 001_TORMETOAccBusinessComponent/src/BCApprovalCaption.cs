/*
 * Business component for the approval caption, exposed through IBCApprovalCaption with logging,
 * exception, session and operation-log context attributes on the class. Each method builds a
 * BCApprovalCaptionMethodContext bound to a new result and adds constraints in order. It then runs
 * them and returns the result unchanged on error, before any data access. Modify takes all master
 * locks and checks the last update before Update. Get locks only when forUpdate is set.
 * GetPrevious reads from the previous-year database, and Create_Internal inserts after only the
 * not-null and spec checks.
 */
using System;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    #region インターフェース

    /// <summary>
    /// 承認見出し：業務コンポーネント
    /// [会社単位（非マルチ会社）]
    /// </summary>
    [TORMETO.BaseFramework.LoggingContextAttribute]
    [TORMETO.BaseFramework.ExceptionContextAttribute(
        "承認見出し",
        BCApprovalCaption.ErrCode,
        ServerLayerType.BusinessComponent
        )]
    [SessionContextAttribute(SessionMode.Required)]
    [OperationLogContextAttribute]
    public class BCApprovalCaption : System.ContextBoundObject, IBCApprovalCaption
    {
        #region フィールド
        /// <summary>
        /// Used as the caption name in the last-update error message that Modify registers.
        /// </summary>
        internal const string Info = "承認見出し";
        /// <summary>
        /// Each method's error code is ErrCode + method code + ExpErrCode. For Modify, "BCAPC" +
        /// "BCAPC020" + "900" gives "BCAPCBCAPC020900".
        /// </summary>
        internal const string ErrCode = "BCAPC";
        internal const string ExpErrCode = "900";
        /// <summary>
        /// Method codes are also stored on the method context through MethodCode.
        /// </summary>
        private const string MethodCode_Modify = "BCAPC020";
        private const string MethodCode_Get = "BCAPC060";
        private const string MethodCode_GetPrevious = "BCAPC065";
        private const string MethodCode_Create = "BCAPC010";
        #endregion
        #region パブリック メソッド

        #region Modify

        /// <summary>
        /// 該当の承認見出しを更新します。
        /// </summary>
        /// <remarks>
        /// 更新は単独のマスタ操作であり、同じBP上での他マスタの操作はありません。
        /// 使用テーブル：ApprovalCaption
        /// </remarks>
        /// <param name="beApprovalCaption">更新対象のClueBusinessEntityインスタンス。</param>
        /// <returns>更新後のClueBusinessEntityインスタンスを含むBusinessResultの結果。</returns>
        [TORMETO.BaseFramework.TransactionSupportAttribute(TransactionMode.Required)]
        [TORMETO.BaseFramework.MethodExceptionAttribute(
             ExceptionVerbType.Modify,
             ErrCode = ErrCode + MethodCode_Modify + ExpErrCode
         )]
        public BusinessEntityResult<BEApprovalCaption> Modify(BEApprovalCaption beApprovalCaption)
        {
            // The context records constraint outcomes against this result. CheckConstraints
            // returns a BusinessResult that is cast back to the entity result type.
            var result = new BusinessEntityResult<BEApprovalCaption>();
            var mc = new BCApprovalCaptionMethodContext(result);
            mc.Target = beApprovalCaption;
            mc.MethodCode = MethodCode_Modify;

            //必須項目のチェック
            mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintNotNull());

            //仕様チェック
            mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintSpec());

            //検証開始時には全てのマスタのロックを行う。
            mc.Constraints.Add(new ConstraintBeginAllLocks());

            // なしの業務コンポーネントにおいて最終更新日付チェック
            mc.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(Info)));

            // Constraints run in the order added: not-null, spec, lock all masters, then the
            // last-update check with code 004. The update check therefore runs only after locking.
            result = (BusinessEntityResult<BEApprovalCaption>)mc.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            try
            {
                int updateCount = 0;
                // The entity returned by the data layer, not the argument, becomes the result
                // target.
                result.Target = DAFactory.Instance.CreateDAApprovalCaption().Update(beApprovalCaption, out updateCount);
            }
            catch (DuplicateKeyConstraintException)
            {
                // A bare throw rethrows duplicate-key and reference errors with their original
                // stack trace.
                throw;
            }
            catch (ReferenceConstraintException)
            {
                throw;
            }

            // Unlock is reached only after Update has returned.
            mc.Unlock();
            return result;
        }
        #endregion

        #region Get
        /// <summary>
        /// 該当の承認見出しを取得します。
        /// </summary>
        /// <param name="forUpdate">更新権付き取得の有無</param>
        /// <returns>取得結果、該当の承認見出しを含むBusinessEntityResultの結果。</returns>
        [TORMETO.BaseFramework.TransactionSupportAttribute(TransactionMode.Required)]
        [TORMETO.BaseFramework.MethodExceptionAttribute(
             ExceptionVerbType.Find,
             ErrCode = ErrCode + MethodCode_Get + ExpErrCode
         )]
        public BusinessEntityWithLockResult<BEApprovalCaption> Get(bool forUpdate)
        {
            var result = new BusinessEntityWithLockResult<BEApprovalCaption>();
            var mc = new BCApprovalCaptionMethodContext(result);
            mc.MethodCode = MethodCode_Get;

            //更新権付きの場合最初にロックを行う
            if (forUpdate)
                mc.Constraints.Add(new ConstraintBeginAllLocks());

            // With forUpdate, the locks are taken before the existence check runs, because
            // constraints run in the order added.
            mc.Constraints.Add(new ExceptionConstraintExist());

            result = (BusinessEntityWithLockResult<BEApprovalCaption>)mc.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            // The caption is read from the context's Source once the constraints have passed.
            result.Target = (BEApprovalCaption)mc.Source;
            // The context's exclusive record is returned alongside the entity.
            result.ExclusiveRecord = mc.ExclusiveRecord;

            return result;
        }
        #endregion


        #region GetPrevious

        /// <summary>
        /// 指定された承認見出しを前年度領域より取得する。
        /// </summary>
        /// <returns>取得処理結果。取得した目標を含むBusinessEntityResultを返却する。</returns>
        [TORMETO.BaseFramework.TransactionSupportAttribute(TransactionMode.NotSupported)]
        [TORMETO.BaseFramework.MethodExceptionAttribute(
             ExceptionVerbType.Find,
             ErrCode = ErrCode + MethodCode_GetPrevious + ExpErrCode
         )]
        public BusinessEntityResult<BEApprovalCaption> GetPrevious()
        {
            var result = new BusinessEntityResult<BEApprovalCaption>();
            var mc = new BCApprovalCaptionMethodContext(result);
            mc.MethodCode = MethodCode_GetPrevious;
            // The previous-area check runs first and fails when Comp has no PreviousAreaName. Only
            // then does the previous data area constraint run, with CheckType.None.
            mc.Constraints.Add(new ExceptionConstraintApprovalCaptionPreviousArea());
            mc.Constraints.Add(new Constraints.ConstraintExistPreviousDataArea(Constraints.ConstraintExistPreviousDataArea.CheckType.None));

            result = (BusinessEntityResult<BEApprovalCaption>)mc.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            // The session opened here is closed in finally, including on the early error return
            // inside the try.
            var context = CallContextAccessor.GetBPContext();
            context.OpenSession();
            try
            {
                // Switches the session's database to the previous-year area named in Comp.
                context.ChangeDatabase(mc.Comp.PreviousAreaName);
                // Only the existence check is rerun in that database, so Source then holds the
                // previous-year caption.
                result = (BusinessEntityResult<BEApprovalCaption>)mc.CheckConstraint(new ExceptionConstraintExist());
                if (result.Status == BusinessStatus.Error)
                {
                    return result;
                }
                result.Target = (BEApprovalCaption)mc.Source;
            }
            finally
            {
                context.CloseSession();
            }
            return result;
        }
        #endregion


        #region Create
        /// <summary>
        /// 該当の承認見出しを追加します。
        /// </summary>
        /// <remarks>追加は単独のマスタ操作であり、同じBP上での他マスタの操作はありません。
        /// 使用テーブル：ApprovalCaption
        /// </remarks>
        /// <param name="beApprovalCaption">追加対象のClueBusinessEntityインスタンス。</param>
        /// <returns>追加後のClueBusinessEntityインスタンスを含むBusinessResultの結果。</returns>
        [TORMETO.BaseFramework.TransactionSupportAttribute(TransactionMode.Required)]
        [TORMETO.BaseFramework.MethodExceptionAttribute(
             ExceptionVerbType.Modify,
             ErrCode = ErrCode + MethodCode_Create + ExpErrCode
         )]
        private BusinessEntityResult<BEApprovalCaption> Create_Internal(BEApprovalCaption beApprovalCaption)
        {
            var result = new BusinessEntityResult<BEApprovalCaption>();
            var mc = new BCApprovalCaptionMethodContext(result);
            mc.Target = beApprovalCaption;
            mc.MethodCode = MethodCode_Create;

            //必須項目のチェック
            mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintNotNull());

            //仕様チェック
            mc.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ExceptionConstraintSpec());

            // Unlike Modify, only the not-null and spec constraints run, and no master locks are
            // taken before Insert.
            result = (BusinessEntityResult<BEApprovalCaption>)mc.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // The inserted entity returned by the data layer becomes the result target.
            result.Target = DAFactory.Instance.CreateDAApprovalCaption().Insert(beApprovalCaption);

            return result;
        }
        #endregion

        #endregion
        #endregion

        #region 内部クラス
        /// <summary>
        /// 前年度領域チェック
        /// </summary>
        private class ExceptionConstraintApprovalCaptionPreviousArea : IBusinessConstraint
        {
            /// <summary>エラーメッセージ</summary>
            private const string ErrorMessage = "前年度領域が設定されていないため、前年度のデータは取得できません。";

            /// <summary>
            /// 検証処理の実行
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
            {
                // Any other context type passes this check silently.
                var mc = methodContext as BCApprovalCaptionMethodContext;
                if (mc == null)
                {
                    return;
                }
                // Comp is loaded on every call. If loading fails, the check returns without
                // throwing.
                if (!mc.RetrieveComp())
                {
                    return;
                }
                // Both null and empty area names throw, so GetPrevious stops before any database
                // switch.
                if (string.IsNullOrEmpty(mc.Comp.PreviousAreaName))
                {
                    throw new TormetoBCException(ErrorMessage);
                }
            }
        }
        #endregion
    }
}
