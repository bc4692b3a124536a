using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TrialBalanceAxisBaseCalcKmkAttributeKind の区分です。</summary>
    public enum TrialBalanceAxisBaseCalcKmkAttributeKind
    {
        /// <summary>
        /// Gensen is 0, so an unset kind reads as Gensen.
        /// </summary>
        Gensen = 0,
        Hi = 1,
        Suii = 2,
    }
}
