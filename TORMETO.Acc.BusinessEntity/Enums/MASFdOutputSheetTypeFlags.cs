/*
 * Marks output sheets as bit flags, so several sheets can be combined with |. Each member from
 * BusinessCost1 to TaisakuHoaBuShushi holds one of bits 0 to 9. For example, Chosei | Kamoku is 4
 * + 32 = 36, and None (0) selects no sheet.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>MASFdOutputSheetTypeFlags の区分です。</summary>
    [Flags]
    public enum MASFdOutputSheetTypeFlags
    {
        None = 0,
        BusinessCost1 = 1 << 0,
        BusinessCost2 = 1 << 1,
        Chosei = 1 << 2,
        FixedAssets = 1 << 3,
        Kakuteikingaku = 1 << 4,
        Kamoku = 1 << 5,
        Kingaku = 1 << 6,
        LoanPayable = 1 << 7,
        ReserveAccount = 1 << 8,
        TaisakuHoaBuShushi = 1 << 9,
    }
}
