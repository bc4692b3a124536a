/*
 * Entry point for MoneyLook card-account settings, offering update, search, get and batch-adjust
 * operations. Each public method follows one pattern: build the matching method context with its
 * method code, run ValidateConstraints, return that result if its status is Error, and otherwise
 * return the result of Execute. The class derives from ContextBoundObject and carries exception,
 * logging, session and operation-log attributes. Each method adds its own exception code and
 * transaction mode.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// MoneyLookカード口座設定管理ビジネスロジッククラス。
    /// </summary>
    [ExceptionContext(Info, ErrCode, ServerLayerType.DataAccess)]
    [LoggingContext]
    [SessionContext(SessionMode.None)]
    [OperationLogContext]
    public class BPMLCard : System.ContextBoundObject, IBPMLCard
    {
        #region プロパティ
        /// <summary>
        /// Info also serves as MasterName for the card method contexts, and ErrCode is the
        /// class-level exception code.
        /// </summary>
        internal const string Info = "MoneyLookカード口座設定";
        internal const string ErrCode = "BPMLC";
        /// <summary>
        /// Appended to each method code to form that method's exception code; for example,
        /// MethodCode_Modify plus ExpErrCode gives BPMLC020900.
        /// </summary>
        internal const string ExpErrCode = "900";
        private const string MethodCode_Modify = "BPMLC020";
        private const string MethodCode_Find = "BPMLC050";
        private const string MethodCode_Get = "BPMLC060";
        private const string MethodCode_BatchAdjust = "BPMLC670";
        #endregion
        public BPMLCard()
        {
        }
        /// <summary>
        /// MoneyLookカードを更新する。
        /// </summary>
        /// <param name="beMLCard"></param>
        /// <returns></returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(IgnoreRootTarget = true)]
        public BusinessEntityResult<BEMLCard> Modify(BEMLCard beMLCard)
        {
            // Contextの生成
            var modifyContext = new BPMLCardModifyMethodContext(MethodCode_Modify, beMLCard);
            // Constraintの実行
            var validateResult = modifyContext.ValidateConstraints();
            // A constraint error is returned as it is, so Execute runs only after the constraints
            // pass.
            if (validateResult.Status == BusinessStatus.Error)
            {
                return validateResult;
            }
            // Executeの実行
            return modifyContext.Execute();
        }
        /// <summary>
        /// MoneyLookカードを検索する。
        /// </summary>
        /// <param name="beCondition"></param>
        /// <returns></returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        [OperationLogEntry(IgnoreRootTarget = true)]
        public BusinessEntityResult<List<BEMLCard>> Find(IExternalApiAccessor accessor, BEMLCardSettingCondition beCondition)
        {
            // Contextの生成
            var findContext = new BPMLCardFindMethodContext(MethodCode_Find, accessor, beCondition);
            // Constraintの実行
            var validateResult = findContext.ValidateConstraints();
            // Find is the only operation here with TransactionMode.Supported; the other three use
            // Required.
            if (validateResult.Status == BusinessStatus.Error)
            {
                return validateResult;
            }
            // Executeの実行
            return findContext.Execute();
        }

        /// <summary>
        /// コードからMoneyLookカードを取得する。
        /// </summary>
        /// <param name="beMLCard"></param>
        /// <param name="forUpdate">排他するかどうか。</param>
        /// <returns></returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(IgnoreRootTarget = true)]
        public BusinessEntityWithLockResult<BEMLCard> Get(BEMLCard beMLCard, bool forUpdate)
        {
            // Contextの生成
            var getByCodeContext = new BPMLCardGetMethodContext(MethodCode_Get, beMLCard, forUpdate);
            // Constraintの実行
            var validateResult = getByCodeContext.ValidateConstraints();
            // forUpdate is handed to the context unchanged, and the context decides which
            // constraints it adds.
            if (validateResult.Status == BusinessStatus.Error)
            {
                return validateResult;
            }
            // Executeの実行
            return getByCodeContext.Execute();
        }
        /// <summary>
        /// MoneyLookカードを一括調整する。
        /// </summary>
        /// <param name="beMLCardList"></param>
        /// <returns></returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_BatchAdjust + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(IgnoreRootTarget = true)]
        public BusinessEntityResult<List<BEMLCard>> BatchAdjust(List<BEMLCard> beMLCardList)
        {
            // Contextの生成
            var bpContext = new BPMLCardBatchAdjustMethodContext(MethodCode_BatchAdjust, beMLCardList);
            // Constraintの実行
            var validateResult = bpContext.ValidateConstraints();
            // The whole list is validated and then adjusted in one call inside a required
            // transaction.
            if (validateResult.Status == BusinessStatus.Error)
            {
                return validateResult;
            }
            // Executeの実行
            return bpContext.Execute();
        }
    }
}
