using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BeginningBalanceType の区分です。</summary>
    public enum BeginningBalanceType
    {
        AllPure = 0,
        BuPureHojoIncludeAnother = 1,
        BuStyleFC = 2,
        CurrencyBeginningBalance = 3,
        CurrencyHojo = 4,
        CurrencySegment = 5,
        CurrencySegmentHojo = 6,
        CustomerBatch = 7,
        CustomerBuBatch = 8,
        DrCrBuId = 9,
        ForeignCurrencyStyle = 10,
        Hojo = 11,
        HojoBeginningBalance = 12,
        HojoBuId = 13,
        HojoPseudoStyle3 = 14,
        HojoPseudoStyle3FC = 15,
        HojoPseudoStyleFC = 16,
        HojoStyle3 = 17,
        KamokuBeginningBalance = 18,
        Kmk = 19,
        KmkBatch = 20,
        KmkBu = 21,
        KmkBuBatch = 22,
        SegmentBeginningBalance = 23,
        SegmentHojo = 24,
        Suspense = 25,
        SuspenseBu = 26,
    }
}
