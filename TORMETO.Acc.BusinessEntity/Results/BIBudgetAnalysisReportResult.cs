using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIBudgetAnalysisReportResult です。</summary>
    [Serializable]
    public class BIBudgetAnalysisReportResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIBudgetAnalysisReportResult()
        {
        }

        public BIBudgetAnalysisReportResult(OutputSheetTypeFlags outputSheetTypeFlags, object value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
