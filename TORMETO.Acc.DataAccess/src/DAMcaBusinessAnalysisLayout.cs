using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// McaBusinessAnalysisLayout のデータアクセスです。
    /// </summary>
    public class DAMcaBusinessAnalysisLayout : DAAccBase
    {
        /// <summary>Select</summary>
        public List<BEMcaBusinessAnalysisLayout> Select(bool flag) => throw NotFilled(nameof(Select));

        /// <summary>Update</summary>
        public List<BEMcaBusinessAnalysisLayout> Update(List<BEMcaBusinessAnalysisLayout> mcaBusinessAnalysisLayoutList) => throw NotFilled(nameof(Update));
    }
}
