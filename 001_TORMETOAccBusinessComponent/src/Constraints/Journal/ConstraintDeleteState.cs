/*
 * Rejects an operation on a journal whose stored state shows another user has already changed or
 * deleted it. When the source journal header's State is Modifyed or Deleted, it records error 502
 * with a message naming the slip's date and number. The date follows the company's KoyomiMode:
 * Western calendar for Seireki, era format otherwise.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    internal sealed class ConstraintDeleteState : IBusinessConstraint
    {
        #region 定数

        /// <summary>
        /// エラーコード
        /// </summary>
        private const string ErrorCode = "502";

        #endregion

        #region IBusinessConstraint メンバ

        /// <summary>
        /// 削除対象の伝票が変更されている場合の制約チェック
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            BCJournalMethodContextBase context = methodContext as BCJournalMethodContextBase;
            BEJournal beJournal = context.Source as BEJournal;
            
            if (context == null || beJournal == null || context.XComp == null)
            {
                // A wrong context type, a non-journal Source or an unloaded XComp throws as a bad
                // argument.
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }

            // 削除対象の伝票が変更、削除されている場合、エラーメッセージを表示
            if (beJournal.JournalHeader.State == JournalState.Modifyed ||
                beJournal.JournalHeader.State == JournalState.Deleted)
            {
                string date;

                // 期間指定の方法によって日付表示を変更
                if (context.XComp.Comp.KoyomiMode == KoyomiMode.Seireki)
                {
                    // The year has four digits. Month and day are right-aligned to width 2, so
                    // month 4, day 5 are each padded with one leading space.
                    date = beJournal.JournalHeader.Date.ToSeirekiString("{0:yyyy}年{0,2:%M}月{0,2:%d}日");
                }
                else
                {
                    // The era variant uses the same width-2 padding for year, month and day.
                    date = beJournal.JournalHeader.Date.ToWarekiString("{0:%g}{0,2:%y}年{0,2:%M}月{0,2:%d}日");
                }

                methodContext.SetConstraintError(
                    ErrorCode,
                    string.Format(
                        "伝票 '{0} {1}' は他のユーザーに修正されているため、実行を中止しました。" + System.Environment.NewLine +
			            "[最新の情報に更新] を実行して内容を確認してから、もう一度操作してください。",
                        date,
                        beJournal.JournalHeader.Number.ToString()));
            }

            
        }

        #endregion
    }
}
