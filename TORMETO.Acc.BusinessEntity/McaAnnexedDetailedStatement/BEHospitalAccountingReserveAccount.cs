using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.McaAnnexedDetailedStatement
{
    /// <summary>BEHospitalAccountingReserveAccount です。</summary>
    [Serializable]
    public class BEHospitalAccountingReserveAccount : BusinessEntityBase
    {
        #region コンストラクタ

        public BEHospitalAccountingReserveAccount()
        {
        }

        #endregion
    }
}
