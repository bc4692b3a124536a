/*
 * Groups five annexed detailed statement sections into one result. Each section is a single object
 * of a type nested under McaAnnexedDetailedStatement.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIMcaAnnexedDetailedStatementFinancialDeliverables です。</summary>
    [Serializable]
    public class BIMcaAnnexedDetailedStatementFinancialDeliverables : AccBusinessResult
    {
        #region コンストラクタ

        public BIMcaAnnexedDetailedStatementFinancialDeliverables()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// None of these five properties has an initializer, so every section is null until set.
        /// Consumers must check for null before reading one.
        /// </summary>
        public McaAnnexedDetailedStatement.BEFinancialDeliverablesBusinessCost1 BusinessCost1 { get; set; }
        public McaAnnexedDetailedStatement.BEFinancialDeliverablesBusinessCost2 BusinessCost2 { get; set; }
        public McaAnnexedDetailedStatement.BEFinancialDeliverablesFixedAssets FixedAssets { get; set; }
        public McaAnnexedDetailedStatement.BEFinancialDeliverablesLoanPayable LoanPayable { get; set; }
        public McaAnnexedDetailedStatement.BEFinancialDeliverablesReserveAccount ReserveAccount { get; set; }

        #endregion
    }
}
