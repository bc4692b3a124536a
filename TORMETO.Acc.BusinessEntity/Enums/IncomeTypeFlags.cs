/*
 * Defines a [Flags] int enum whose only member is None (0), so it names no bits.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>IncomeTypeFlags の区分です。</summary>
    [Flags]
    public enum IncomeTypeFlags
    {
        None = 0,
    }
}
