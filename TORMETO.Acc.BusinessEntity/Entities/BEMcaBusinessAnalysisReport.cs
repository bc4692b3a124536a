using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaBusinessAnalysisReport です。</summary>
    [Serializable]
    public class BEMcaBusinessAnalysisReport : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMcaBusinessAnalysisReport()
        {
        }

        public BEMcaBusinessAnalysisReport(BEMcaBusinessAnalysisLayout mcaBusinessAnalysisLayout)
        {
            throw new NotImplementedException();
        }

        public BEMcaBusinessAnalysisReport(BEMcaBusinessAnalysisLayout mcaBusinessAnalysisLayout, List<BEMcaBusinessAnalysisReportItem> listBEMcaBusinessAnalysisReportItem)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
