/*
 * Defines an int enum of four members numbered 0 to 3 alphabetically, with GrowthPotencial as the
 * default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>IndexType の区分です。</summary>
    public enum IndexType
    {
        GrowthPotencial = 0,
        Productivity = 1,
        Profitability = 2,
        Safety = 3,
    }
}
