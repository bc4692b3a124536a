/*
 * Rejects an input slip in which any row carries an amount outside the allowed digit range. The
 * message reports the slip's date, slip number, 1-based row and the offending item. Slips whose
 * input program class is Keiri, KeiriFpcSlip, KeiriPcClose, KoteisisanKenkyu or Allocation are
 * skipped. It works on a BEInputSlip with a BCJournalMethodContextInputSlipBase, and XComp's
 * KoyomiMode chooses how the date is written.
 */
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 制約エラーのチェック( 金額の桁数が超えています )
    /// </summary>
    /// <remarks>
    /// <para>制約エラー条件：入力プログラム区分が経理、現金運用、配賦以外で、借方金額、貸方金額、消費税額、自動消費税額のいずれかが入力可能な金額桁数を超えている</para>
    /// </remarks>
    sealed class ExceptionConstraintInputMoneyRange : IBusinessConstraint
    {
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private const string ErrorMessage =
            "伝票 '{0} {1}' の{2}行目の{3}は、入力可能な金額桁数を超えています。";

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
                // A missing context, target or XComp is treated as a caller error and throws,
                // rather than letting the slip pass.
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }

            // 経理、現金運用、配賦以外は対象

            if (target.InputSlipHeader.InputProgramClass != InputProgramClass.Keiri && 
                target.InputSlipHeader.InputProgramClass != InputProgramClass.KeiriFpcSlip && 
                target.InputSlipHeader.InputProgramClass != InputProgramClass.KeiriPcClose &&
                target.InputSlipHeader.InputProgramClass != InputProgramClass.KoteisisanKenkyu && 
                target.InputSlipHeader.InputProgramClass != InputProgramClass.Allocation)
            {
                // rowNumber is advanced inside the predicate. Because Exists stops at the first
                // match, it ends as the 1-based position of the first failing row, e.g. 3 when
                // rows 1 and 2 pass.
                int rowNumber = 0;

                string errorItem = string.Empty;

                if (target.InputSlipDataList.Exists(inputSlipData =>
                    {
                        rowNumber++;

                        // Debit and credit amounts must lie within -9999999999 to 99999999999
                        // inclusive; e.g. 100000000000 fails and 99999999999 passes. The checks
                        // run in a fixed order, so only the first failing item of a row is
                        // reported.
                        if (inputSlipData.DrMoney < -9999999999m ||
                            99999999999m < inputSlipData.DrMoney)
                        {
                            errorItem = "借方金額";

                            return true;
                        }

                        if (inputSlipData.CrMoney < -9999999999m ||
                            99999999999m < inputSlipData.CrMoney)
                        {
                            errorItem = "貸方金額";

                            return true;
                        }

                        // All four tax amounts, entered and automatically calculated, use the
                        // narrower range -999999999 to 9999999999 inclusive.
                        if (inputSlipData.DrTaxMoney < -999999999m || 9999999999m < inputSlipData.DrTaxMoney)
                        {
                            errorItem = "借方消費税額";

                            return true;
                        }

                        if (inputSlipData.CrTaxMoney < -999999999m || 9999999999m < inputSlipData.CrTaxMoney)
                        {
                            errorItem = "貸方消費税額";

                            return true;
                        }

                        if (inputSlipData.DrTaxOrgMoney < -999999999m || 9999999999m < inputSlipData.DrTaxOrgMoney)
                        {
                            errorItem = "借方自動計算消費税額";

                            return true;
                        }

                        if (inputSlipData.CrTaxOrgMoney < -999999999m || 9999999999m < inputSlipData.CrTaxOrgMoney)
                        {
                            errorItem = "貸方自動計算消費税額";

                            return true;
                        }

                        return false;

                    }) == true)
                {
                    // エラーとなる伝票日付を出力する
                    string dateString = context.XComp.Comp.KoyomiMode == KoyomiMode.Seireki
                        ? target.InputSlipHeader.Date.ToSeirekiString("{0:yyyy}年{0,2:%M}月{0,2:%d}日")
                        : target.InputSlipHeader.Date.ToWarekiString("{0:%g}{0,2:%y}年{0,2:%M}月{0,2:%d}日");

                    // The date text comes from the company's KoyomiMode: Seireki gives the
                    // Western-calendar form and any other mode gives the Wareki form. The
                    // exception carries Warning severity.
                    throw new TormetoBCException(string.Format(ErrorMessage,
                        dateString, target.InputSlipHeader.Number, rowNumber, errorItem), System.Diagnostics.EventLogEntryType.Warning);
                }
            }
        }
    }
}
