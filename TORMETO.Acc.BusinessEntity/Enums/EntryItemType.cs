/*
 * Defines an int enum of six members with the scattered values 0, 2, 4, 7, 9 and 12; any other int
 * cast to it has no name.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>EntryItemType の区分です。</summary>
    public enum EntryItemType
    {
        AllocationBasis = 0,
        AllocationCalculatedItem = 2,
        Bu = 4,
        FeeClass = 7,
        Hojo = 9,
        Kmk = 12,
    }
}
