/*
 * Defines an int enum of 35 members numbered 0 to 34 in ordinal name order, ending with 決算集計 at
 * 34.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>DataTypeForZanCalc の区分です。</summary>
    public enum DataTypeForZanCalc
    {
        Account = 0,
        AccountAndTransfer = 1,
        Accounting = 2,
        /// <summary>
        /// All (3) and Both (5) are ordinary values, not unions: the enum has no [Flags], so
        /// combining members with | gives numbers that may name an unrelated member or none.
        /// </summary>
        All = 3,
        Basic = 4,
        Both = 5,
        Budget = 6,
        Compressed = 7,
        CurrentTotal = 8,
        Daily = 9,
        Data = 10,
        DetailData = 11,
        JournalBeforeCarriedForward = 12,
        JournalTotal = 13,
        Kako = 14,
        Kari = 15,
        Kimatsu = 16,
        Money = 17,
        MonthlyZan = 18,
        Net = 19,
        NormalData = 20,
        OnlyMonth = 21,
        Original = 22,
        Provisional = 23,
        Registed = 24,
        Req = 25,
        Saimoku = 26,
        Slip = 27,
        Sum = 28,
        SyohensaiInput = 29,
        /// <summary>
        /// Unknown is 30, so default(DataTypeForZanCalc) is Account, not Unknown.
        /// </summary>
        Unknown = 30,
        Voucher = 31,
        Zandaka = 32,
        ZenKiToukiYoteiKessanJiten = 33,
        決算集計 = 34,
    }
}
