using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.McaAnnexedDetailedStatement
{
    /// <summary>BEFinancialDeliverablesLoanPayable です。</summary>
    [Serializable]
    public class BEFinancialDeliverablesLoanPayable : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancialDeliverablesLoanPayable()
        {
        }

        #endregion
    }
}
