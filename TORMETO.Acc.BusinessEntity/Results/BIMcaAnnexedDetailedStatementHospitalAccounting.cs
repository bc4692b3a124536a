/*
 * Groups six annexed detailed statement sections into one result. Each section is a single object
 * whose type is nested under McaAnnexedDetailedStatement.
 */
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

        /// <summary>
        /// Unlike the list-based results, these six properties are single references with no
        /// initializer. Each is null until the producer assigns it.
        /// </summary>
        public McaAnnexedDetailedStatement.BEHospitalAccountingFixedAssets FixedAssets { get; set; }
        public McaAnnexedDetailedStatement.BEHospitalAccountingLoanPayable LoanPayable { get; set; }
        public McaAnnexedDetailedStatement.BEHospitalAccountingLoanReceivable LoanReceivable { get; set; }
        public McaAnnexedDetailedStatement.BEHospitalAccountingNetAssets NetAssets { get; set; }
        public McaAnnexedDetailedStatement.BEHospitalAccountingPaycheck Paycheck { get; set; }
        public McaAnnexedDetailedStatement.BEHospitalAccountingReserveAccount ReserveAccount { get; set; }

        #endregion
    }
}
