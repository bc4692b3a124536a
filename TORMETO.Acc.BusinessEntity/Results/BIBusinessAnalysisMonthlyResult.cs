using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIBusinessAnalysisMonthlyResult です。</summary>
    [Serializable]
    public class BIBusinessAnalysisMonthlyResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIBusinessAnalysisMonthlyResult()
        {
        }

        #endregion

        #region プロパティ

        public int GrowthPotencialList { get; set; }
        public int ItemList { get; set; }
        public int ProductivityList { get; set; }
        public int ProfitabilityList { get; set; }
        public int SafetyList { get; set; }

        #endregion
    }
}
