/*
 * Throws when an input slip's header Number is 0. The message states the accepted range of 1 to
 * 99999. A target that is not a BEInputSlip passes.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 伝票番号未指定エラーの制約
    /// </summary>
    internal sealed class ExceptionConstraintNotSetJournalNumber : IBusinessConstraint
    {
        #region IBusinessConstraint メンバ

        /// <summary>
        /// 制約チェック
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            // Check is implemented explicitly, so it can be called only through
            // IBusinessConstraint.
            BEInputSlip beInputSlip = methodContext.Target as BEInputSlip;
            if (beInputSlip == null)
            {
                return;
            }

            // 伝票番号が0場合のエラーチェック
            if(beInputSlip.InputSlipHeader.Number == 0)
            {
                // Only the value 0 is tested here. The range numbers are used just to build the
                // message.
                throw new TormetoBCException(
                    string.Format(
                        "伝票ヘッダーの伝票番号が0に設定されています。" + System.Environment.NewLine +
                        "{0}～{1}の範囲で指定してください。",
                        1,
                        99999));
            }
        }

        #endregion
    }
}
