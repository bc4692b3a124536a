/*
 * Records error 007 when any journal line refers to a Hojo id that is missing from the context's
 * HojoDictionary or that is mapped to a different account. Each line's HojoId is checked against
 * its KmkId, then its MatchHojoId against its MatchKmkId. An id of 0 means no sub-account and
 * always passes.
 */
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    internal sealed class ConstraintExistHojoCombination : IBusinessConstraint
    {
        #region 定数

        /// <summary>
        /// エラーコード
        /// </summary>
        private const string ErrorCode = "007";

        #endregion

        #region IBusinessConstraint メンバ

        /// <summary>
        /// 仕訳明細にある補助科目が補助マスタにない場合の制約チェック
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            BCJournalMethodContextJournalBase context = methodContext as BCJournalMethodContextJournalBase;
            BEJournal journal = methodContext.Target as BEJournal;

            // Unlike most constraints here, missing inputs skip the check silently instead of
            // throwing.
            if (context == null || journal == null || context.XComp == null || context.HojoDictionary == null)
            {
                return;
            }
            
            BEJournalData journalData;
            // Find stops at the first failing line, so at most one error is recorded, however many
            // lines fail.
            journalData = journal.JournalDataList.Find(
                delegate(BEJournalData data)
                {
                    bool isExist = true;

                    if (data.HojoId != 0)
                    {
                        BEHojoSimple beHojo;
                        if (context.HojoDictionary.TryGetValue(data.HojoId, out beHojo))
                        {
                            // Example: HojoId 12 maps to KmkId 30. On a line whose KmkId is 31 the
                            // line fails; on a line whose KmkId is 30 it passes.
                            isExist = (data.KmkId == beHojo.KmkId);
                        }
                        else
                        {
                            isExist = false;
                        }
                    }

                    // The Match side is examined only after the main side has passed.
                    if (!isExist)
                    {
                        return true;
                    }

                    if (data.MatchHojoId != 0)
                    {
                        BEHojoSimple beHojo;
                        if (context.HojoDictionary.TryGetValue(data.MatchHojoId, out beHojo))
                        {
                            isExist = (data.MatchKmkId == beHojo.KmkId);
                        }
                        else
                        {
                            isExist = false;
                        }
                    }

                    if (!isExist)
                    {
                        return true;
                    }

                    return false;
                }
               );

            if (journalData != null)
            {
                // エラーメッセージを格納
                string errMsg = ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "補助科目");
                // The message names the journal data and the sub-account reference, not the
                // failing line.
                methodContext.SetConstraintError(ErrorCode, errMsg);
            }
        }

        #endregion
    }    
}
