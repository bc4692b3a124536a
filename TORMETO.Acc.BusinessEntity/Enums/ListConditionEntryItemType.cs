/*
 * Gives the kinds of entry item in a list condition as plain values; an unset field holds Bu.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ListConditionEntryItemType の区分です。</summary>
    public enum ListConditionEntryItemType
    {
        Bu = 0,
        BuGroup = 1,
        Hojo = 2,
        HojoUnionId = 3,
        部門グループ = 4,
    }
}
