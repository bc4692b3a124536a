using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>MasterLockItemType の区分です。</summary>
    public enum MasterLockItemType
    {
        ALL = All,
        All = 1,
        AllocationBasis = 2,
        AllocationPattern = 3,
        Auto = 4,
        BalanceKmkHojo = 5,
        Both = 6,
        Bu = 7,
        BuOrAcc = 8,
        IdAndKmkId = 9,
        /// <summary>仕訳の締め（すべての締め情報から仕訳の締めを見る）</summary>
        Journal = All,
        Km = 11,
        Kmk = 12,
        KmkAndBu = 13,
        KmkBu = 14,
        KonyuBu = Bu,
        KonyukKmk = Kmk,
        Lock = All,
        MainItem = 18,
        MonthlyData = 19,
        None = 20,
        OneByOne = 21,
        OnlyBu = 22,
        OnlyKmk = 23,
        Other = 24,
        Period = All,
        ProofSlip = 26,
        Title = 27,
        VoucherManage = All,
        すべて = All,
        勘定科目 = Kmk,
        部門 = Bu,
    }
}
