/*
 * Fetches ML bank and card source lists through an external API accessor. Each method builds its
 * own method context from the shared find code and the accessor, then runs ValidateConstraints.
 * When that result's status is Error, it goes back to the caller as is; only otherwise is Execute
 * called and its result returned. The class and method attributes name the error context, logging,
 * and a required transaction mode.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System;
    using System.Collections.Generic;
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.DataAccess;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;

    /// <summary>
    /// ＭＬ口座情報取得に関するビジネスコンポーネントです。
    /// </summary>
    /// <remarks>
    /// ＭＬ口座情報取得に関するビジネスコンポーネントの定義を行います。
    /// </remarks>
    [ExceptionContext(Info, ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.None)]
    public class BCMLSource : ContextBoundObject, IBCMLSource
    {
        /// <summary>
        /// Info and ErrCode feed the ExceptionContext attribute, and ErrCode and ExpErrCode bracket
        /// the method code in each MethodException code.
        /// </summary>
        internal const string Info = "MoneyLook口座情報";
        internal const string ErrCode = "BCMLS";
        internal const string ExpErrCode = "900";

        /// <summary>
        /// FindBank and FindCard both use this code, so they share one method-exception code:
        /// "BCMLS" + "BCMLS050" + "900", that is "BCMLSBCMLS050900".
        /// </summary>
        private const string MethodCode_Find = "BCMLS050";

        /// <summary>
        /// MLBank情報取得処理
        /// </summary>
        /// <param name="accessor">ML Quick API アクセサー</param>
        /// <returns>MLBank情報取得処理の実行結果</returns>
        /// <remarks>
        /// 以下の場合、例外（TormetoBCException）が発生します。<br/>
        /// ・実行コンテキストがnullの場合<br/>
        /// ・トランザクションが開始されていない場合<br/>
        /// ・メソッドコードに成功時の正常終了メッセージIDが登録されていない場合<br/>
        /// ・実行コンテキストにビジネスリザルトが設定されていない場合<br/>
        /// ・メッセージマネージャに例外メッセージIDが登録されていない場合<br/>
        /// </remarks>
        [MethodException(ExceptionVerbType.Find, ErrCode = (ErrCode + MethodCode_Find + ExpErrCode))]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEMLBankSource>> FindBank(IExternalApiAccessor accessor)
        {
            var methodContext = new BCMLSourceFindBankMethodContext(MethodCode_Find, accessor);
            // Execute is reached only when validation did not report Error; an error result
            // returns without Execute running.
            var result = methodContext.ValidateConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            return methodContext.Execute();
        }

        /// <summary>
        /// MLCard情報取得処理
        /// </summary>
        /// <param name="accessor">ML Quick API アクセサー</param>
        /// <returns>MLCard情報取得処理の実行結果</returns>
        /// <remarks>
        /// 以下の場合、例外（TormetoBCException）が発生します。<br/>
        /// ・実行コンテキストがnullの場合<br/>
        /// ・トランザクションが開始されていない場合<br/>
        /// ・メソッドコードに成功時の正常終了メッセージIDが登録されていない場合<br/>
        /// ・実行コンテキストにビジネスリザルトが設定されていない場合<br/>
        /// ・メッセージマネージャに例外メッセージIDが登録されていない場合<br/>
        /// </remarks>
        [MethodException(ExceptionVerbType.Find, ErrCode = (ErrCode + MethodCode_Find + ExpErrCode))]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEMLCardSource>> FindCard(IExternalApiAccessor accessor)
        {
            // Same sequence as FindBank with a card-specific context; the shared method code means
            // both report under one error code.
            var methodContext = new BCMLSourceFindCardMethodContext(MethodCode_Find, accessor);
            var result = methodContext.ValidateConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            return methodContext.Execute();
        }
    }
}
