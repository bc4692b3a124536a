using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.McaAnnexedDetailedStatement
{
    /// <summary>BEHospitalAccountingPaycheck です。</summary>
    [Serializable]
    public class BEHospitalAccountingPaycheck : BusinessEntityBase
    {
        #region コンストラクタ

        public BEHospitalAccountingPaycheck()
        {
        }

        #endregion
    }
}
