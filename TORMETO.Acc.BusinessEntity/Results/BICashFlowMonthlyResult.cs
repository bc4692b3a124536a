using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BICashFlowMonthlyResult です。</summary>
    [Serializable]
    public class BICashFlowMonthlyResult : AccBusinessResult
    {
        #region コンストラクタ

        public BICashFlowMonthlyResult()
        {
        }

        #endregion
    }
}
