using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>EntryItemType の区分です。</summary>
    public enum EntryItemType
    {
        // 同じマスターの別名 (Kmk・Kamoku・KmkId・RefKmk など) は同じ値: 呼び出し側と受け側で別の名前を使う。
        AllocationBasis = 0,
        AllocationBasisId = AllocationBasis,
        AllocationCalculatedItem = 2,
        AllocationCalculatedItemId = AllocationCalculatedItem,
        Bu = 4,
        BuId = Bu,
        Bumon = Bu,
        FeeClass = 7,
        FeeClassKmk = FeeClass,
        Hojo = 9,
        HojoId = Hojo,
        Kamoku = Kmk,
        Kmk = 12,
        KmkId = Kmk,
        RefBu = Bu,
        RefHojo = Hojo,
        RefKmk = Kmk,
    }
}
