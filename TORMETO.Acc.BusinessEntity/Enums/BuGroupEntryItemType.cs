using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BuGroupEntryItemType の区分です。</summary>
    public enum BuGroupEntryItemType
    {
        /// <summary>部門の別名（BCBu.Erase はこの名前で渡す）</summary>
        Bu = 部門,
        部門 = 1,
        部門グループ = 2,
    }
}
