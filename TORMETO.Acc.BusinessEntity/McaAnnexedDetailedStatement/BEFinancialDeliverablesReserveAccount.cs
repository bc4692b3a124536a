using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.McaAnnexedDetailedStatement
{
    /// <summary>BEFinancialDeliverablesReserveAccount です。</summary>
    [Serializable]
    public class BEFinancialDeliverablesReserveAccount : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancialDeliverablesReserveAccount()
        {
        }

        #endregion
    }
}
