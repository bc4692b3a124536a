using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIFinancingMonthlyResult です。</summary>
    [Serializable]
    public class BIFinancingMonthlyResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIFinancingMonthlyResult()
        {
        }

        #endregion
    }
}
