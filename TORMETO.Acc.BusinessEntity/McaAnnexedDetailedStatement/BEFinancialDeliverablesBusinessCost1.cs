using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.McaAnnexedDetailedStatement
{
    /// <summary>BEFinancialDeliverablesBusinessCost1 です。</summary>
    [Serializable]
    public class BEFinancialDeliverablesBusinessCost1 : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancialDeliverablesBusinessCost1()
        {
        }

        #endregion
    }
}
