/*
 * Limits the number of rows an input slip may carry according to its input program class. When the
 * limit is exceeded it throws TormetoBCException with the slip's date, slip number and the limit.
 * Keiri, KeiriFpcSlip, KeiriPcClose and GeneralSafeInputMode slips allow one row, KoteisisanKenkyu
 * and Allocation slips have no limit, and every other class allows 999. A missing context, target
 * or XComp raises an argument exception; XComp's KoyomiMode chooses the date format.
 */
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 制約エラーのチェック( 伝票明細件数が多すぎます )
    /// </summary>
    /// <remarks>
    /// <para>制約エラー条件：入力プログラム区分が経理などで、伝票明細件数が1件を超えている</para>
    /// <para>制約エラー条件：入力プログラム区分が現金運用、配賦以外で、伝票明細件数が999件を超えている</para>
    /// </remarks>
    sealed class ExceptionConstraintTooJournalData : IBusinessConstraint
    {
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private const string ErrorMessage =
            "伝票 '{0} {1}' の伝票明細が{2}件を超えているため、登録できません。";

        /// <summary>
        /// ビジネスポリシーをチェックします。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCJournalMethodContextInputSlipBase context = methodContext as BCJournalMethodContextInputSlipBase;

            BEInputSlip target = methodContext.Target as BEInputSlip;

            if (context == null || target == null || context.XComp == null)
            {
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }

            // result stays true unless a limit is exceeded, and count then holds the limit that
            // was broken for use in the message.
            bool result = true;

            int count = 0;

            switch (target.InputSlipHeader.InputProgramClass)
            {
                case InputProgramClass.Keiri:
                case InputProgramClass.KeiriFpcSlip:
                case InputProgramClass.KeiriPcClose:
                case InputProgramClass.GeneralSafeInputMode:
                    {
                        // For example, a Keiri slip with 2 rows fails and reports a limit of 1.
                        if (target.InputSlipDataList.Count > 1)
                        {
                            result = false;

                            count = 1;
                        }

                        break;
                    }
                case InputProgramClass.KoteisisanKenkyu:
                case InputProgramClass.Allocation:
                    {
                        result = true;

                        break;
                    }
                default:
                    {
                        // For example, 999 rows pass and 1000 rows fail, reporting a limit of 999.
                        if (target.InputSlipDataList.Count > 999)
                        {
                            result = false;

                            count = 999;
                        }

                        break;
                    }
            }

            if (result == false)
            {
                // Seireki mode formats the date in the Western calendar; any other mode uses the
                // Wareki calendar.
                string dateString = context.XComp.Comp.KoyomiMode == KoyomiMode.Seireki
                    ? target.InputSlipHeader.Date.ToSeirekiString("{0:yyyy}年{0,2:%M}月{0,2:%d}日")
                    : target.InputSlipHeader.Date.ToWarekiString("{0:%g}{0,2:%y}年{0,2:%M}月{0,2:%d}日");

                throw new TormetoBCException(string.Format(ErrorMessage,
                    dateString, target.InputSlipHeader.Number, count));
            }
        }
    }
}
