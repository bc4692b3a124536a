/*
 * Gives master lock item kinds as plain values starting at 1. Zero and the gaps at 10, 15 to 17
 * and 25 have no name, so a field left unset holds a value that matches no member.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>MasterLockItemType の区分です。</summary>
    public enum MasterLockItemType
    {
        All = 1,
        AllocationBasis = 2,
        AllocationPattern = 3,
        Auto = 4,
        BalanceKmkHojo = 5,
        Both = 6,
        Bu = 7,
        BuOrAcc = 8,
        IdAndKmkId = 9,
        Km = 11,
        Kmk = 12,
        KmkAndBu = 13,
        KmkBu = 14,
        MainItem = 18,
        MonthlyData = 19,
        None = 20,
        OneByOne = 21,
        OnlyBu = 22,
        OnlyKmk = 23,
        Other = 24,
        ProofSlip = 26,
        Title = 27,
    }
}
