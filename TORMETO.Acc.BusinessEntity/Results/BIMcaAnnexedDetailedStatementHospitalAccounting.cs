using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIMcaAnnexedDetailedStatementHospitalAccounting です。</summary>
    [Serializable]
    public class BIMcaAnnexedDetailedStatementHospitalAccounting : AccBusinessResult
    {
        #region コンストラクタ

        public BIMcaAnnexedDetailedStatementHospitalAccounting()
        {
        }

        #endregion

        #region プロパティ

        public int FixedAssets { get; set; }
        public int LoanPayable { get; set; }
        public int LoanReceivable { get; set; }
        public int NetAssets { get; set; }
        public int Paycheck { get; set; }
        public int ReserveAccount { get; set; }

        #endregion
    }
}
