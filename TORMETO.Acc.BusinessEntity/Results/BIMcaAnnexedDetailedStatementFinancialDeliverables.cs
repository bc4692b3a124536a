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

        public int BusinessCost1 { get; set; }
        public int BusinessCost2 { get; set; }
        public int FixedAssets { get; set; }
        public int LoanPayable { get; set; }
        public int ReserveAccount { get; set; }

        #endregion
    }
}
