/*
 * Defines an int enum of seven members numbered 0 to 6 in ordinal name order, so the default 0 is
 * NORMAL, while None is 2.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CombinationMode の区分です。</summary>
    public enum CombinationMode
    {
        NORMAL = 0,
        No = 1,
        None = 2,
        Occurred = 3,
        Pure = 4,
        SINGLE = 5,
        Yes = 6,
    }
}
