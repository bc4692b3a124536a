/*
 * Defines a [Flags] int enum whose four states each own one bit from 1 to 8, so they combine
 * freely with |.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CustomStateFlags の区分です。</summary>
    [Flags]
    public enum CustomStateFlags
    {
        None = 0,
        CombinationSetuped = 1 << 0,
        KmkAttributeDisabled = 1 << 1,
        OnAnnualUpdate = 1 << 2,
        WhopsMaintenance = 1 << 3,
    }
}
