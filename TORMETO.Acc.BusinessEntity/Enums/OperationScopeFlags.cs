/*
 * Declares operation scope flags, of which only None (0) is defined.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>OperationScopeFlags の区分です。</summary>
    [Flags]
    public enum OperationScopeFlags
    {
        None = 0,
    }
}
