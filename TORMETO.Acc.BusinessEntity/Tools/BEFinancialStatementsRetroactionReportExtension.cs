/*
 * Appends a Total row that sums the debit and credit retroactive amounts and the beginning
 * balances of the Detail rows.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancialStatementsRetroactionReportExtension の補助機能です。</summary>
    public static class BEFinancialStatementsRetroactionReportExtension
    {
        #region メソッド

        /// <summary>明細の行の遡及額（借方・貸方）と前期末残高の合計の行を末尾に加えます。</summary>
        public static void CalcTotalLine(this List<BEFinancialStatementsRetroactionReport> listBEFinancialStatementsRetroactionReport)
        {
            BEFinancialStatementsRetroactionReport total = new BEFinancialStatementsRetroactionReport { Type = DataType.Total };
            foreach (BEFinancialStatementsRetroactionReport report in listBEFinancialStatementsRetroactionReport)
            {
                // Only Detail rows count, so an earlier Total row or any other row type is not
                // added in again.
                if (report.Type != DataType.Detail)
                {
                    continue;
                }
                total.DrMoney += report.DrMoney;
                total.CrMoney += report.CrMoney;
                total.BeginningBalance += report.BeginningBalance;
            }
            // The total is appended even for an empty list, where all three amounts stay zero.
            listBEFinancialStatementsRetroactionReport.Add(total);
        }

        #endregion
    }
}
