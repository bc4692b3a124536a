using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaBusinessAnalysisReportItem です。</summary>
    [Serializable]
    public class BEMcaBusinessAnalysisReportItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMcaBusinessAnalysisReportItem()
        {
        }

        public BEMcaBusinessAnalysisReportItem(int value, object value1, decimal value2)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
