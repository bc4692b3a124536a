/*
 * Blocks changing or deleting a journal that has been cleared in part or in full. The check uses
 * the journal in the context's Source, not the Target. A detail line counts as cleared when Money
 * plus TaxMoney differs from NonVanishMoney. The company record is loaded first because the date
 * format needs it; if it cannot be retrieved, the check ends without error.
 */
using System.Diagnostics;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    #region コンストレイント クラス: ExceptionConstraintVanish

    /// <summary>
    /// 仕訳明細が消込されているかを確認して、消込されている場合に例外をスローするコンストレイント クラスです。
    /// </summary>
    internal sealed class ExceptionConstraintVanish : IBusinessConstraint
    {
        #region   フィールド

        private const string ErrorMessage = "伝票 '{0} {1}' は消込されているため、修正・削除できません。";

        #endregion   フィールド

        #region   IBusinessConstraint

        /// <summary>
        /// 仕訳明細が消込されているかをチェックします。
        /// </summary>
        /// <param name="methodContext">コンストレイント実行コンテキスト。</param>
        void IBusinessConstraint.Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
        {
            // ソースの仕訳にアクセスできるメソッドコンテキストにキャスト
            BCJournalMethodContextJournalBase methodCont = methodContext as BCJournalMethodContextJournalBase;
            BEJournal sourceJournal = methodCont.Source as BEJournal;
            if (methodCont == null || sourceJournal == null)
            {
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }
            // 会社情報を取得し、取得できなかったら抜ける
            if (!methodCont.RetrieveXComp())
            {
                // チェック終了
                return;
            }
            // Example: Money 1000 with TaxMoney 100 and NonVanishMoney 1100 is untouched and
            // passes. NonVanishMoney 600 means 500 has been cleared, so the check fails.
            if (sourceJournal.JournalDataList.Find(delegate(BEJournalData data)
                {
                    // 金額と非消込金額を比較して非消込金額の方が少なくなったら消し込み中ということになるのでエラー                    
                    if (data.Money + data.TaxMoney != data.NonVanishMoney)
                    {
                        // エラー
                        return true;
                    }
                    return false;
                }) != null)
            {
                // 編集
                string date = methodCont.XComp.Comp.KoyomiMode == KoyomiMode.Seireki ?
                    sourceJournal.JournalHeader.Date.ToSeirekiString("{0:yyyy}年{0,2:%M}月{0,2:%d}日") : sourceJournal.JournalHeader.Date.ToWarekiString("{0:%g}{0,2:%y}年{0,2:%M}月{0,2:%d}日");
                // エラー
                throw new TormetoBCException(string.Format(ErrorMessage, date, sourceJournal.JournalHeader.Number.ToString()), EventLogEntryType.Warning);
            }
        }

        #endregion IBusinessConstraint
    }

    #endregion コンストレイント クラス: ExceptionConstraintVanish
}
