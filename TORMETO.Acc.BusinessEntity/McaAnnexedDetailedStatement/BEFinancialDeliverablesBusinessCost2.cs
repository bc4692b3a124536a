using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.McaAnnexedDetailedStatement
{
    /// <summary>BEFinancialDeliverablesBusinessCost2 です。</summary>
    [Serializable]
    public class BEFinancialDeliverablesBusinessCost2 : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancialDeliverablesBusinessCost2()
        {
        }

        #endregion
    }
}
