using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.McaAnnexedDetailedStatement
{
    /// <summary>BEHospitalAccountingFixedAssets です。</summary>
    [Serializable]
    public class BEHospitalAccountingFixedAssets : BusinessEntityBase
    {
        #region コンストラクタ

        public BEHospitalAccountingFixedAssets()
        {
        }

        #endregion
    }
}
