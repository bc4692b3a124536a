using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.McaAnnexedDetailedStatement
{
    /// <summary>BEFinancialDeliverablesFixedAssets です。</summary>
    [Serializable]
    public class BEFinancialDeliverablesFixedAssets : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancialDeliverablesFixedAssets()
        {
        }

        #endregion
    }
}
