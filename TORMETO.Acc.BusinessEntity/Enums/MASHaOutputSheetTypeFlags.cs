/*
 * Marks output sheets as bit flags combined with |. FixedAssets through 損益計算書 hold bits 0 to 6, so
 * 損益計算書 alone is 64 and FixedAssets | NetAssets is 9.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>MASHaOutputSheetTypeFlags の区分です。</summary>
    [Flags]
    public enum MASHaOutputSheetTypeFlags
    {
        None = 0,
        FixedAssets = 1 << 0,
        LoanPayable = 1 << 1,
        LoanReceivable = 1 << 2,
        NetAssets = 1 << 3,
        Paycheck = 1 << 4,
        ReserveAccount = 1 << 5,
        損益計算書 = 1 << 6,
    }
}
