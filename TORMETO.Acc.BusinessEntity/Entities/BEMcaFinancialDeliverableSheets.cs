using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaFinancialDeliverableSheets です。</summary>
    [Serializable]
    public class BEMcaFinancialDeliverableSheets : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMcaFinancialDeliverableSheets()
        {
        }

        public BEMcaFinancialDeliverableSheets(BEAccCondition accCondition, OutputSheetTypeFlags outputSheetTypeFlags, ResultMaterial resultMaterial)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
