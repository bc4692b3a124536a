/*
 * Declares BusinessType; None is 3, so the zero default is Account, not None.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BusinessType の区分です。</summary>
    public enum BusinessType
    {
        Account = 0,
        Bu = 1,
        Kmk = 2,
        None = 3,
    }
}
