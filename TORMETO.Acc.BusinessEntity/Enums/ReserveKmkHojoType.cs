using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ReserveKmkHojoType の区分です。</summary>
    public enum ReserveKmkHojoType
    {
        BuZan = 0,
        BudgetKmkHojo = 1,
        General = 2,
        HojoKari = 3,
        HojoKashi = 4,
        HojoZan = 5,
        KmkKari = 6,
        KmkKashi = 7,
        KojyoOutHojo = 8,
        MasterKmk = 9,
        SubSumKmk = 10,
        Subsidiary = 11,
    }
}
