using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.McaAnnexedDetailedStatement
{
    /// <summary>BEHospitalAccountingNetAssets です。</summary>
    [Serializable]
    public class BEHospitalAccountingNetAssets : BusinessEntityBase
    {
        #region コンストラクタ

        public BEHospitalAccountingNetAssets()
        {
        }

        #endregion
    }
}
