using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.McaAnnexedDetailedStatement
{
    /// <summary>BEHospitalAccountingLoanReceivable です。</summary>
    [Serializable]
    public class BEHospitalAccountingLoanReceivable : BusinessEntityBase
    {
        #region コンストラクタ

        public BEHospitalAccountingLoanReceivable()
        {
        }

        #endregion
    }
}
