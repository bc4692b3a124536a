/*
 * Rejects an edit item whose insert-position, calc-start or calc-end account code is longer than
 * the account code length in the company settings. Check loads those settings with RetrieveComp
 * and passes each code, with the limit, to CheckCode. CheckCode throws a warning-level
 * TormetoBCException naming the offending field. The codes are checked in that order, so only the
 * first too-long one is reported. Null or empty codes pass, and the check runs for every
 * operation.
 */
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.Menu;
using System.Diagnostics;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 試算表編集情報の科目コードの桁数が、会社基本情報の勘定科目コード桁数を越えていないかチェックする
    /// </summary>
    internal sealed class ExceptionConstraintKmkCodeLengthForTrialBalance : IBusinessConstraint
    {
        /// <summary>
        /// Selects which field name CheckCode puts into the message.
        /// </summary>
        private enum CodeType
        {
            InsertPosition,
            CalcStart,
            CalcEnd
        }

        /// <summary>
        /// 試算表編集情報の科目コードの桁数チェック
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            var context = methodContext as Acc.BusinessComponent.BCTrialBalancePatternMethodContext;
            var target = context.Target as BETrialBalanceEditItem;
            // RetrieveComp must run first so that Comp.KmkCodeLength holds the company limit.
            context.RetrieveComp();

            CheckCode(target.InsertPositionKmkCode, context.Comp.KmkCodeLength, CodeType.InsertPosition);
            CheckCode(target.CalcStartKmkCode, context.Comp.KmkCodeLength, CodeType.CalcStart);
            CheckCode(target.CalcEndKmkCode, context.Comp.KmkCodeLength, CodeType.CalcEnd);
        }

        /// <summary>
        /// 科目コードが会社基本情報で定義されている桁数を越えていないか判定し、不正であった場合は例外を送出する
        /// </summary>
        /// <param name="code">科目コード</param>
        /// <param name="length">勘定科目コード桁数</param>
        /// <param name="type">コード種別</param>
        private void CheckCode(string code, int length, CodeType type)
        {
            // The template goes through Organization.ReplaceCompanyText before {0} is filled with
            // the field name.
            string baseMsg = Organization.ReplaceCompanyText("{0}の桁数が、会社基本情報の勘定科目コード桁数を越えています。");

            if (string.IsNullOrEmpty(code))
            {
                return;
            }

            // A code exactly as long as the limit passes. With a limit of 6, a 6-character code is
            // accepted and a 7-character one throws.
            if (length < code.Length)
            {
                string strName = string.Empty;

                switch (type)
                {
                    case CodeType.InsertPosition:
                        strName = "勘定科目コード(挿入位置)";
                        break;
                    case CodeType.CalcStart:
                        strName = "勘定科目コード(集計開始)";
                        break;
                    case CodeType.CalcEnd:
                        strName = "勘定科目コード(集計終了)";
                        break;
                }

                throw new TormetoBCException(string.Format(baseMsg, strName), EventLogEntryType.Warning);
            }
        }
    }
}
