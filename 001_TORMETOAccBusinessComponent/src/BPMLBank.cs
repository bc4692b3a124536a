/*
 * Exposes the MoneyLook bank-account settings operations: modify, find, get with an optional
 * update lock, and batch adjust. Each public method builds a method-specific context from its
 * method code and arguments, then runs that context's ValidateConstraints. If the status is Error,
 * that validation result is returned as is; otherwise the context's Execute result is returned.
 * Class attributes attach exception, logging, session and operation-log handling, and the method
 * attributes choose the transaction mode and the error code.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// MLBank処理クラス
    /// </summary>
    [ExceptionContext(BPMLBank.Info, BPMLBank.ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.CallerShared)]
    [OperationLogContext]
    public class BPMLBank : System.ContextBoundObject, IBPMLBank
    {
        #region Info

        /// <summary>
        /// Info also serves as the master name for the method contexts. ErrCode and ExpErrCode are
        /// joined with a three-digit method number in each MethodException attribute; for example,
        /// BPMLB + 020 + 900 gives BPMLB020900.
        /// </summary>
        internal const string Info = "MoneyLook銀行口座設定";
        internal const string ErrCode = "BPMLB";
        internal const string ExpErrCode = "900";

        /// <summary>
        /// Each method code is passed to its context and shares its numeric part (020, 050, 060,
        /// 670) with the matching MethodException error code.
        /// </summary>
        private const string MethodCode_Modify = "BPMLB020";
        private const string MethodCode_Find = "BPMLB050";
        private const string MethodCode_Get = "BPMLB060";

        private const string MethodCode_BatchAdjust = "BPMLB670";

        #endregion Info

        #region IBPMLBank メンバ

        /// <summary>
        /// MLBank情報の更新処理。
        /// </summary>
        /// <param name="beMLBank">MLBank情報</param>
        /// <returns>MLBank</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = BPMLBank.ErrCode + "020" + BPMLBank.ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        [OperationLogEntry(IgnoreRootTarget = true)]
        public BusinessEntityResult<BEMLBank> Modify(BEMLBank beMLBank)
        {
            // Modify is declared with TransactionMode.RequiresNew, while Find is declared with
            // TransactionMode.Required.
            var mc = new BPMLBankModifyMethodContext(MethodCode_Modify, beMLBank);

            // Validation has to run before Execute. Execute is reached only when the validation
            // status is not Error.
            var result = mc.ValidateConstraints();
            if (result.Status == BusinessStatus.Error)
                return result;

            return mc.Execute();
        }

        /// <summary>
        /// MLBank情報の取得。
        /// </summary>
        /// <param name="accessor">接続情報</param>
        /// <param name="beCondition">MLBank情報（検索条件）</param>
        /// <returns>MLBank情報リスト</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = BPMLBank.ErrCode + "050" + BPMLBank.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(IgnoreRootTarget = true)]
        public BusinessEntityResult<List<BEMLBank>> Find(IExternalApiAccessor accessor, BEMLBankSettingCondition beCondition)
        {
            // The external API accessor and the search condition both go to the context, whose
            // validation decides whether Execute runs.
            var mc = new BPMLBankFindMethodContext(MethodCode_Find, accessor, beCondition);

            BusinessEntityResult<List<BEMLBank>> result = mc.ValidateConstraints();
            if (result.Status == BusinessStatus.Error)
                return result;

            return mc.Execute();
        }

        /// <summary>
        /// MLBank情報の取得。(排他可)
        /// </summary>
        /// <param name="beMLBank">MLBank情報（キー情報）</param>
        /// <param name="forUpdate">更新目的の取得の場合にはtrue、参照目的の取得の場合にはfalse</param>
        /// <returns>MLBank</returns>
        [MethodException(ExceptionVerbType.Get, ErrCode = BPMLBank.ErrCode + "060" + BPMLBank.ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        [OperationLogEntry(IgnoreRootTarget = true)]
        public BusinessEntityWithLockResult<BEMLBank> Get(BEMLBank beMLBank, bool forUpdate)
        {
            // forUpdate passes straight through to the context. The result type carries lock
            // information along with the entity.
            var mc = new BPMLBankGetMethodContext(MethodCode_Get, beMLBank, forUpdate);

            var result = mc.ValidateConstraints();
            if (result.Status == BusinessStatus.Error)
                return result;

            return mc.Execute();
        }

        /// <summary>
        /// 自動取込データの一括調整処理。
        /// </summary>
        /// <param name="beMLBankList">MLBank情報リスト</param>
        /// <returns>MLBank情報リスト</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = BPMLBank.ErrCode + "670" + BPMLBank.ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        [OperationLogEntry(IgnoreRootTarget = true)]
        public BusinessEntityResult<System.Collections.Generic.List<BEMLBank>> BatchAdjust(System.Collections.Generic.List<BEMLBank> beMLBankList)
        {
            // The whole list goes to one context, so a single validation call and a single Execute
            // call cover every item in the list.
            var mc = new BPMLBankBatchAdjustMethodContext(MethodCode_BatchAdjust, beMLBankList);

            var result = mc.ValidateConstraints();
            if (result.Status == BusinessStatus.Error)
                return result;

            return mc.Execute();
        }

        #endregion
    }
}
