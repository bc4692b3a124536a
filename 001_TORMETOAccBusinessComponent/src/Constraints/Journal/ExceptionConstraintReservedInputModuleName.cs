/*
 * Rejects an input slip whose header InputModuleName equals one of the names in
 * InputModuleName.GetReservedInputModuleNames, and echoes that name in the message. A missing
 * context or a non-BEInputSlip target raises an argument exception.
 */
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 制約エラーのチェック( 伝票ヘッダーの入力モジュール名に予約語が設定されています )
    /// </summary>
    /// <remarks>
    /// <para>制約エラー条件：入力モジュール名に予約語が入力されている</para>
    /// </remarks>
    sealed class ExceptionConstraintReservedInputModuleName : IBusinessConstraint
    {
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private const string ErrorMessage =
            "伝票ヘッダーの入力モジュール名に '{0}' を設定できません。";

        /// <summary>
        /// ビジネスポリシーをチェックします。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCJournalMethodContextInputSlipBase context = methodContext as BCJournalMethodContextInputSlipBase;

            BEInputSlip beInputSlip = methodContext.Target as BEInputSlip;

            if (context == null || beInputSlip == null)
            {
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }

            //------------------------------------

            //伝票ヘッダーの入力モジュール名に予約語が設定されている

            if (InputModuleName.GetReservedInputModuleNames.Find(target =>
                {
                    // String == is ordinal and case-sensitive, so a name that differs only in
                    // letter case is not treated as reserved. The check applies to every input
                    // mode and program class.
                    return target == beInputSlip.InputSlipHeader.InputModuleName;

                }) != null)
            {
                throw new TormetoBCException(string.Format(ErrorMessage,
                    beInputSlip.InputSlipHeader.InputModuleName));
            }
        }
    }
}
