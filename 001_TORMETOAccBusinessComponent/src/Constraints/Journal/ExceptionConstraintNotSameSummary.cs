/*
 * For KoteisisanKenkyu input slips, requires every row's Summary to equal the first row's and
 * throws TormetoBCException otherwise. Targets that are not a BEInputSlip, and slips of other
 * program classes, pass.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 制約エラーのチェック( 仕訳摘要文字列が同じではありません )
    /// </summary>
    /// <remarks>
    /// <para>制約エラー条件：入力プログラム区分が現金運用で、仕訳明細の摘要の文字列がすべて同じ文字ではない</para>
    /// </remarks>
    sealed class ExceptionConstraintNotSameSummary : IBusinessConstraint
    {
        /// <summary>
        /// ビジネスポリシーをチェックします。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            //引数によって処理分けが難しいのでTargetを利用
            BEInputSlip targetInputSlip = methodContext.Target as BEInputSlip;
            if (targetInputSlip == null)
            {
                return;
            }


            //入力プログラム区分が現金運用

            if (targetInputSlip.InputSlipHeader.InputProgramClass != InputProgramClass.KoteisisanKenkyu)
            {
                return;
            }

            //------------------------------------

            bool result = true;

            HashSet<string> summaryHash = new HashSet<string>();

            // The first row's summary seeds the set, so the walk below finds a new entry only when
            // a row differs from it. HashSet<string> compares ordinally and accepts null, so a
            // null summary counts as a value of its own.
            summaryHash.Add(targetInputSlip.InputSlipDataList[0].Summary);

            // The first row is visited again, but Add returns false for it. For example, summaries
            // A, A, B stop at the third row and throw.
            targetInputSlip.InputSlipDataList.Find(target =>
            {
                if (summaryHash.Add(target.Summary) == true)
                {
                    result = false;

                    return true;
                }

                return false;
            });

            if (result == false)
            {
                throw new TormetoBCException(string.Format("伝票ヘッダーの入力プログラム区分に [{0}] が設定されています。" + System.Environment.NewLine + "仕訳摘要文字列に同じ文字列を指定してください。",
                    InputProgramClassEx.ToStringEx(targetInputSlip.InputSlipHeader.InputProgramClass)));
            }
        }
    }
}
