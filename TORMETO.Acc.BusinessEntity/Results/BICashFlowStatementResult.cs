using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BICashFlowStatementResult です。</summary>
    [Serializable]
    public class BICashFlowStatementResult : AccBusinessResult
    {
        #region コンストラクタ

        public BICashFlowStatementResult()
        {
        }

        #endregion
    }
}
