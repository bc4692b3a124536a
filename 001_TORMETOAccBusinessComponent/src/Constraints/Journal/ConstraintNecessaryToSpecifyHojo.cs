/*
 * Records error 302 when a journal line leaves out a sub-account for an account that has them. For
 * each line, the KmkId and MatchKmkId accounts are looked up in KmkDictionary. When an account's
 * HojoCount is above zero and the HojoId or MatchHojoId on that side is 0, the line is marked. The
 * first marked line is reported with the slip date, slip number and LineNumber, and the date is
 * formatted by KoyomiMode.
 */
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    internal sealed class ConstraintNecessaryToSpecifyHojo : IBusinessConstraint
    {
        #region 定数

        /// <summary>
        /// エラーコード
        /// </summary>
        private const string ErrorCode = "302";

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private const string ErrorMessage = "伝票 '{0} {1}' の{2}行目に [補助科目] を指定してください。";

        #endregion

        #region IBusinessConstraint メンバ

        /// <summary>
        /// 指定した勘定科目に補助科目が登録されているのに未指定のとき制約違反
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCJournalMethodContextJournalBase context = methodContext as BCJournalMethodContextJournalBase;
            BEJournal journal = context.Target as BEJournal;

            // Missing inputs skip the check without an error.
            if (context == null || journal == null || context.XComp == null || context.KmkDictionary == null)
            {
                return;
            }

            // 勘定科目に対して補助が入力されていないデータを取得
            BEJournalData data = journal.JournalDataList.Find(
                delegate(BEJournalData target)
                {            
                    // 借方の勘定科目に対して補助が存在すれば補助情報があるかチェック
                    if(context.KmkDictionary.ContainsKey(target.KmkId))
                    {
                        // ContainsKey is checked first, so an account that is not in the
                        // dictionary never reaches the indexer.
                        BEKmk kmk = context.KmkDictionary[target.KmkId];
                        if(kmk == null)
                        {
                            // A null dictionary entry ends the test for the whole line, so the
                            // Match side of that line is not examined.
                            return false;
                        }
                        
                        // 借方の補助指定
                        if(kmk.HojoCount > 0 && target.HojoId == 0)
                        {
                            // Example: an account with HojoCount 2 and a line with HojoId 0 marks
                            // the line.
                            return true;
                        }
                    }

                    // 貸方の勘定科目に対して補助が存在すれば補助情報があるかチェック
                    if (context.KmkDictionary.ContainsKey(target.MatchKmkId))
                    {
                        BEKmk kmk = context.KmkDictionary[target.MatchKmkId];
                        if (kmk == null)
                        {
                            // As on the main side, a null entry makes the line pass.
                            return false;
                        }

                        // 貸方の補助指定
                        if (kmk.HojoCount > 0 && target.MatchHojoId == 0)
                        {
                            return true;
                        }
                    }
                            
                    // Reached when neither side lacks a required sub-account, including when
                    // neither account is in the dictionary.
                    return false;
                });

            if (data != null)
            {
                string date;

                // 期間指定の方法によって日付表示を変更
                if (context.XComp.Comp.KoyomiMode == KoyomiMode.Seireki)
                {
                    date = journal.JournalHeader.Date.ToSeirekiString("{0:yyyy}年{0,2:%M}月{0,2:%d}日");
                }
                else
                {
                    date = journal.JournalHeader.Date.ToWarekiString("{0:%g}{0,2:%y}年{0,2:%M}月{0,2:%d}日");
                }

                string errMsg = string.Format(
                    ErrorMessage,
                    new string[] { date, journal.JournalHeader.Number.ToString(), data.LineNumber.ToString() });
                
                // エラーメッセージを格納
                methodContext.SetConstraintError(ErrorCode, errMsg);
            }
        }

        #endregion
    }
}
