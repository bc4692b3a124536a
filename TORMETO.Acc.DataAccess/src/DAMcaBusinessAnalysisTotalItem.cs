using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// McaBusinessAnalysisTotalItem のデータアクセスです。
    /// </summary>
    public class DAMcaBusinessAnalysisTotalItem : DAAccBase
    {
        /// <summary>Select</summary>
        public List<BEMcaBusinessAnalysisTotalAxisTarget> Select(bool forUpdate) => throw NotFilled(nameof(Select));
    }
}
