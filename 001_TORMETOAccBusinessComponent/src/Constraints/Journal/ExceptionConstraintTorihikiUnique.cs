/*
 * For KoteisisanKenkyu journals, rejects two journal rows that share the same debit/credit mode,
 * account ID and sub-account ID. Rows with KmkId 0 are skipped, and other targets and program
 * classes pass.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 制約エラーのチェック( 貸借区分、科目、補助科目が重複しています )
    /// </summary>
    /// <remarks>
    /// <para>制約エラー条件：入力プログラム区分が現金運用で、貸借区分、科目、補助科目に同じ内容の組み合わせがある</para>
    /// </remarks>
    sealed class ExceptionConstraintTorihikiUnique : IBusinessConstraint
    {
        /// <summary>
        /// ビジネスポリシーをチェックします。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BEJournal beJournal = methodContext.Target as BEJournal;

            if (beJournal == null)
            {
                return;
            }

            //入力プログラム区分が現金運用

            if (beJournal.JournalHeader.InputProgramClass != InputProgramClass.KoteisisanKenkyu)
            {
                return;
            }

            //------------------------------------

            HashSet<string> torihikiDataTypeList = new HashSet<string>();

            // Each row is keyed as the text DrCrMode_KmkId_HojoId, and Add returns false on a
            // repeat, which stops Exists and triggers the error. For example, two debit rows on
            // account 5 with sub-account 0 collide, while a debit row and a credit row on the same
            // account do not.
            if (beJournal.JournalDataList.Exists(target =>
            {
                if (target.KmkId == 0)
                {
                    return false;
                }

                if (torihikiDataTypeList.Add(string.Format("{0}_{1}_{2}", target.DrCrMode, target.KmkId, target.HojoId)) == true)
                {
                    return false;
                }

                return true;
            }) == true)
            {
                throw new TormetoBCException(string.Format("仕訳ヘッダーの入力プログラム区分に [{0}] が設定されています。" + System.Environment.NewLine + "貸借区分、勘定科目、補助科目が同じ仕訳明細は指定できません。",
                    InputProgramClassEx.ToStringEx(beJournal.JournalHeader.InputProgramClass)));
            }
        }
    }
}
