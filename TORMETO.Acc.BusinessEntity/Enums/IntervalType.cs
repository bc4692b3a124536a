/*
 * Defines an int enum of three members numbered 0 to 2, in which Month and Monthly are distinct
 * values.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>IntervalType の区分です。</summary>
    public enum IntervalType
    {
        Month = 0,
        Monthly = 1,
        Quarter = 2,
    }
}
