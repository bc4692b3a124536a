using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancialStatementsRetroactionReportExtension の補助機能です。</summary>
    public static class BEFinancialStatementsRetroactionReportExtension
    {
        #region メソッド

        public static void CalcTotalLine(this List<BEFinancialStatementsRetroactionReport> listBEFinancialStatementsRetroactionReport)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
