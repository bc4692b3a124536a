using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BuGroupEntryItemType の区分です。</summary>
    public enum BuGroupEntryItemType
    {
        部門 = 1,
        部門グループ = 2,
    }
}
