/*
 * Declares AlterRight with five members numbered 0 to 4, whose values follow the alphabetical
 * order of their names.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AlterRight の区分です。</summary>
    public enum AlterRight
    {
        AllowedChangeOnlyMine = 0,
        Kitei = 1,
        NotAllowedChange = 2,
        Original = 3,
        OwnerOnly = 4,
    }
}
