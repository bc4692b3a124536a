using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>EntryItemType の区分です。</summary>
    public enum EntryItemType
    {
        AllocationBasis = 0,
        AllocationBasisId = 1,
        AllocationCalculatedItem = 2,
        AllocationCalculatedItemId = 3,
        Bu = 4,
        BuId = 5,
        Bumon = 6,
        FeeClass = 7,
        FeeClassKmk = 8,
        Hojo = 9,
        HojoId = 10,
        Kamoku = 11,
        Kmk = 12,
        KmkId = 13,
        RefBu = 14,
        RefHojo = 15,
        RefKmk = 16,
    }
}
