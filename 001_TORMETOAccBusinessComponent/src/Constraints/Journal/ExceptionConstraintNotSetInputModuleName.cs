/*
 * Requires an input slip whose InputMode is Appli to carry an input module name. A null or empty
 * InputModuleName then raises TormetoBCException, naming the mode through
 * context.GetInputModeName. Other input modes are not checked, and a missing context or a
 * non-BEInputSlip target raises an argument exception.
 */
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 制約エラーのチェック( 伝票ヘッダーの入力モジュール名が設定されていません )
    /// </summary>
    /// <remarks>
    /// <para>制約エラー条件：仕訳受入区分が他（追加プログラム）で、入力モジュール名が未入力</para>
    /// </remarks>
    sealed class ExceptionConstraintNotSetInputModuleName : IBusinessConstraint
    {
        /// <summary>
        /// ビジネスポリシーをチェックします。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCJournalMethodContextInputSlipBase context = methodContext as BCJournalMethodContextInputSlipBase;

            BEInputSlip target = methodContext.Target as BEInputSlip;

            if (context == null || target == null)
            {
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }

            //------------------------------------

            //伝票ヘッダーの入力モジュール名が未入力

            if (target.InputSlipHeader.InputMode == JournalInputMode.Appli &&
                string.IsNullOrEmpty(target.InputSlipHeader.InputModuleName) == true)
            {
                // A whitespace-only name counts as set, because only null and empty are tested.
                string inputModeName = context.GetInputModeName(target.InputSlipHeader.InputMode);

                throw new TormetoBCException(string.Format("伝票ヘッダーの仕訳受入区分に [{0}] が設定されています。" + System.Environment.NewLine + "入力モジュール名を指定してください。",
                    inputModeName));
            }
        }
    }
}
