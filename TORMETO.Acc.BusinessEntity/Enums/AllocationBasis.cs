using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AllocationBasis の区分です。</summary>
    public enum AllocationBasis
    {
        BuAllocationBasis = 0,
    }
}
