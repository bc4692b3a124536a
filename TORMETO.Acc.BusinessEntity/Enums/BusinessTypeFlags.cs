/*
 * Declares a flags set of seven bits, 0 to 6; All is their union, 127, and HasFlag(None) is always
 * true because None is 0.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BusinessTypeFlags の区分です。</summary>
    [Flags]
    public enum BusinessTypeFlags
    {
        None = 0,
        NoSpecification = 1 << 0,
        Type1 = 1 << 1,
        Type2 = 1 << 2,
        Type3 = 1 << 3,
        Type4 = 1 << 4,
        Type5 = 1 << 5,
        Type6 = 1 << 6,
        All = NoSpecification | Type1 | Type2 | Type3 | Type4 | Type5 | Type6,
    }
}
