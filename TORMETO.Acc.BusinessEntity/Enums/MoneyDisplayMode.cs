/*
 * Chooses how money columns are shown, as plain values. Nomal (6) and Normal (9) are separate
 * values, and so are None (8) and NonDisplay (7).
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>MoneyDisplayMode の区分です。</summary>
    public enum MoneyDisplayMode
    {
        Both = 0,
        Gokeigaku = 1,
        KanisagakuSu = 2,
        Money1 = 3,
        Money1Money2 = 4,
        Money2 = 5,
        Nomal = 6,
        NonDisplay = 7,
        None = 8,
        Normal = 9,
        Right = 10,
        Unit = 11,
        UnitCurrentTerm = 12,
        表示１と表示２ = 13,
        表示１のみ = 14,
        表示２のみ = 15,
    }
}
