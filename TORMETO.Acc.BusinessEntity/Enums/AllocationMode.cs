/*
 * Declares AllocationMode with one member, Manual, stored as 0.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AllocationMode の区分です。</summary>
    public enum AllocationMode
    {
        Manual = 0,
    }
}
