using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIPrevComparisonMonthlyResult です。</summary>
    [Serializable]
    public class BIPrevComparisonMonthlyResult : AccBusinessResult, IMonthlyReportResult
    {
        #region コンストラクタ

        public BIPrevComparisonMonthlyResult()
        {
        }

        #endregion
    }
}
