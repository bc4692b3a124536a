/*
 * Throws when a journal entered through the Torihiki input program mixes tax calculation modes
 * across its lines. Journals from other input programs, and targets that are not a BEJournal,
 * pass.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 消費税計算の取引入力モードの制約
    /// </summary>
    internal sealed class ExceptionConstraintTorihikiTaxCalcMode : IBusinessConstraint
    {
        #region IBusinessConstraint メンバ

        /// <summary>
        /// 制約チェック
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BEJournal beJournal = methodContext.Target as BEJournal;
            if (beJournal == null)
            {
                return;
            }
            
            // 入力プログラムが取引入力の場合
            if (beJournal.JournalHeader.InputProgramClass == InputProgramClass.Torihiki)
            {
                // 明細の同一税計算モードを持つ
                HashSet<TaxCalcMode> taxCalcModeHashSet = new HashSet<TaxCalcMode>();

                // Exists stops once the set holds two modes, and lines with KmkId 0 add nothing.
                // Example: for modes A, A, B on three lines that have accounts, it stops at the
                // third line and throws. A line without an account is ignored whatever its mode.
                if (beJournal.JournalDataList.Exists(
                    target =>
                {                    
                        // 勘定科目が存在する場合
                        if (target.KmkId != 0)
                        {
                            taxCalcModeHashSet.Add(target.TaxCalcMode);
                        }
                        // 明細の入力モードが2つ以上ある場合は終了
                        return taxCalcModeHashSet.Count > 1;
                    }))
                {
                    // The message names the header's input program class as text from
                    // InputProgramClassEx.
                    throw new TormetoBCException(
                        string.Format(
                            "仕訳ヘッダーの入力プログラム区分に [{0}] が設定されています。" + System.Environment.NewLine + 
			                "仕訳明細の消費税計算モードに同じ値を指定してください。",
                            InputProgramClassEx.ToStringEx(beJournal.JournalHeader.InputProgramClass)));
                }
            }
        }


        #endregion
    }
}
