using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.McaAnnexedDetailedStatement
{
    /// <summary>BEHospitalAccountingLoanPayable です。</summary>
    [Serializable]
    public class BEHospitalAccountingLoanPayable : BusinessEntityBase
    {
        #region コンストラクタ

        public BEHospitalAccountingLoanPayable()
        {
        }

        #endregion
    }
}
