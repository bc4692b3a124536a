using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// McaBusinessAnalysisCalculationItem のデータアクセスです。
    /// </summary>
    public class DAMcaBusinessAnalysisCalculationItem : DAAccBase
    {
        /// <summary>SelectWrapper</summary>
        public List<BEMcaBusinessAnalysisCalculationItem> SelectWrapper(BEMcaBusinessAnalysisCalculationItemCondition mcaBusinessAnalysisCalculationItemCondition, bool forUpdate = false) => throw NotFilled(nameof(SelectWrapper));

        /// <summary>UpdateCalculationItemWithEntry</summary>
        public void UpdateCalculationItemWithEntry(int kmkId) => throw NotFilled(nameof(UpdateCalculationItemWithEntry));

        /// <summary>UpdateWrapper</summary>
        public BEMcaBusinessAnalysisCalculationItem UpdateWrapper(BEMcaBusinessAnalysisCalculationItem mcaBusinessAnalysisCalculationItem, out int affectedCount) => throw NotFilled(nameof(UpdateWrapper));
    }
}
