using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetReportExtension の補助機能です。</summary>
    public static class BEBudgetReportExtension
    {
        #region メソッド

        public static void Join(this List<BEBudgetReport> listBEBudgetReport, List<BEKmk> listBEKmk, List<BEHojoSimple> listBEHojoSimple)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
