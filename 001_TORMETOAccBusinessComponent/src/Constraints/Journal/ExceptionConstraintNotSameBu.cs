/*
 * For KoteisisanKenkyu journals, requires every journal row that names a department to name the
 * same one; rows with BuId 0 are ignored. When the company's BuManageMode is PL, rows are split by
 * their account's group type: balance-sheet accounts and IncomeLast accounts each need a single
 * department. Otherwise all rows share one set. A missing context, target or XComp, or any other
 * program class, makes the check pass silently.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 制約エラーのチェック( 部門IDが同じではありません )
    /// </summary>
    /// <remarks>
    /// <para>制約エラー条件：入力プログラム区分が現金運用で、仕訳明細の部門IDが部分管理でいずれかの入力がされているのに、部門IDが１つではない</para>
    /// </remarks>
    sealed class ExceptionConstraintNotSameBu : IBusinessConstraint
    {
        /// <summary>
        /// ビジネスポリシーをチェックします。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCJournalMethodContextJournalBase context = methodContext as BCJournalMethodContextJournalBase;

            BEJournal beJournal = methodContext.Target as BEJournal;

            if (context == null || beJournal == null || context.XComp == null)
            {
                return;
            }

            //入力プログラム区分が現金運用

            if (beJournal.JournalHeader.InputProgramClass != InputProgramClass.KoteisisanKenkyu)
            {
                return;
            }

            //------------------------------------

            string exceptionMessage = string.Format("仕訳ヘッダーの入力プログラム区分に [{0}] が設定されています。" + System.Environment.NewLine + "仕訳明細の部門に同じIDを指定してください。",
                InputProgramClassEx.ToStringEx(beJournal.JournalHeader.InputProgramClass));

            // In PL mode, a balance-sheet row on department 1 and an IncomeLast row on department
            // 2 pass. Two balance-sheet rows on departments 1 and 2 fail.
            if (context.XComp.Comp.BuManageMode == BuManageMode.PL)
            {
                HashSet<int> buHashBS = new HashSet<int>();

                HashSet<int> buHashPL = new HashSet<int>();

                // Find is used only to walk the rows and to stop once a set holds two IDs. Its
                // return value is ignored, and the set counts are read afterwards.
                beJournal.JournalDataList.Find(target =>
                {
                    if (target.BuId == 0)
                    {
                        return false;
                    }

                    // A row whose KmkId is absent from KmkDictionary adds nothing to either set,
                    // and neither does a row whose account is in neither the BalanceSheet nor the
                    // IncomeLast group.
                    if (context.KmkDictionary.ContainsKey(target.KmkId) == true)
                    {
                        BEKmk beKmk = context.KmkDictionary[target.KmkId];

                        if (beKmk.IsGroupType(KmkAttributeGroupType.BalanceSheet) == true)
                        {
                            buHashBS.Add(target.BuId);
                        }
                        else if (beKmk.IsGroupType(KmkAttributeGroupType.IncomeLast) == true)
                        {
                            buHashPL.Add(target.BuId);
                        }
                    }

                    return buHashBS.Count > 1 || buHashPL.Count > 1;
                });

                if (buHashBS.Count > 1 || buHashPL.Count > 1)
                {
                    throw new TormetoBCException(exceptionMessage);
                }
            }
            else
            {
                // Outside PL mode every non-zero BuId goes into one set, so departments 1 and 2
                // anywhere in the journal fail.
                HashSet<int> buHash = new HashSet<int>();

                beJournal.JournalDataList.Find(target =>
                {
                    if (target.BuId != 0)
                    {
                        buHash.Add(target.BuId);
                    }

                    return buHash.Count > 1;
                });

                if (buHash.Count > 1)
                {
                    throw new TormetoBCException(exceptionMessage);
                }
            }
        }
    }
}
