using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaBusinessAnalysisTotalAxis です。</summary>
    [Serializable]
    public class BEMcaBusinessAnalysisTotalAxis : BusinessEntityBase, IMasterCode
    {
        #region コンストラクタ

        public BEMcaBusinessAnalysisTotalAxis()
        {
        }

        public BEMcaBusinessAnalysisTotalAxis(object value)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public List<BEMcaBusinessAnalysisTotalAxisTarget> CalculationTargetList { get; set; } = new List<BEMcaBusinessAnalysisTotalAxisTarget>();
        public string Code { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public PaperType PaperType { get; set; }

        #endregion
    }
}
