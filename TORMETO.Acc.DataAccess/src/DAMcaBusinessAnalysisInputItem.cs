using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// McaBusinessAnalysisInputItem のデータアクセスです。
    /// </summary>
    public class DAMcaBusinessAnalysisInputItem : DAAccBase
    {
        /// <summary>BatchUpdate</summary>
        public List<BEMcaBusinessAnalysisInputItem> BatchUpdate(List<BEMcaBusinessAnalysisInputItem> mcaBusinessAnalysisInputItemList, ref int affectedCount) => throw NotFilled(nameof(BatchUpdate));

        /// <summary>Select</summary>
        public List<BEMcaBusinessAnalysisInputItem> Select(bool flag) => throw NotFilled(nameof(Select));
    }
}
