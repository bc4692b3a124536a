/*
 * Declares BuGroupEntryItemType starting at 1, so the default value 0 has no name and ToString
 * gives "0".
 */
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

        #region 別名

        /// <summary>部門の別名（このリポジトリの外の呼び出し元が使う名前）。</summary>
        Bu = 部門,

        #endregion
    }
}
