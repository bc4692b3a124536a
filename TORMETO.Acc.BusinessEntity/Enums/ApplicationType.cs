/*
 * Declares ApplicationType with 27 members numbered 0 to 26 without gaps, in name order with the
 * two Japanese-named members last.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ApplicationType の区分です。</summary>
    public enum ApplicationType
    {
        AC2019Aplication = 0,
        Aca = 1,
        Acc = 2,
        Acc20 = 3,
        Account = 4,
        BankJournal = 5,
        Basic = 6,
        Business = 7,
        Ci = 8,
        ClubAndSmallEnterprise = 9,
        Corp = 10,
        Financial = 11,
        GestionBase = 12,
        Hp = 13,
        Invalid = 14,
        Kessan = 15,
        Koueki = 16,
        MCA = 17,
        Mca20 = 18,
        Medical = 19,
        Own = 20,
        Sole = 21,
        Standard = 22,
        Tormeto = 23,
        TormetoAcc = 24,
        /// <summary>
        /// Japanese identifiers are valid C# names, and ToString returns them exactly as written
        /// here.
        /// </summary>
        一般 = 25,
        修正版アプリケーション = 26,
    }
}
