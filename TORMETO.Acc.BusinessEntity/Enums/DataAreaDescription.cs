/*
 * Defines a [Flags] int enum of three single-bit options, 1, 2 and 4, that combine freely; 7 sets
 * all three.
 */
using System;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>会計データ領域の種別です（組み合わせ可）。</summary>
    [Flags]
    public enum DataAreaDescription
    {
        None = 0,
        CanCreateEntryFD = 1,
        Overseas = 2,
        DedicatedArea = 4,
    }
}
