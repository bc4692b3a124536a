using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIMcaFinancialDeliverablesAxis です。</summary>
    [Serializable]
    public class BIMcaFinancialDeliverablesAxis : AccBusinessResult
    {
        #region コンストラクタ

        public BIMcaFinancialDeliverablesAxis()
        {
        }

        public BIMcaFinancialDeliverablesAxis(BEMcaFinancialDeliverablesAxisCondition mcaFinancialDeliverablesAxisCondition)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
