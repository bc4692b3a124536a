/*
 * Gives the kind of each row as plain values, not flags. ZenzanAndZan (30) is its own value, not
 * Zenzan | Zan, so a row matches it only by equality. An unset field holds BalanceOfCaptial1 (0),
 * not Invalid, which is 7.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>SERowType の区分です。</summary>
    public enum SERowType
    {
        BalanceOfCaptial1 = 0,
        BringForward = 1,
        ChangedAppropriationOfSurplusTotal = 2,
        CrOccur = 3,
        CurrentProfit = 4,
        DrOccur = 5,
        Goukei = 6,
        Invalid = 7,
        Net = 8,
        Normal = 9,
        Occur = 10,
        OwnerInvestorOrPreferredCapitalOccurring = 11,
        OwnerInvestorOrPreferredCapitalPriorETB = 12,
        OwnerInvestorOrPreferredCapitalProfitOrClosing = 13,
        OwnerInvestorOrPreferredCapitalWithdrawal = 14,
        PatternOccur = 15,
        PatternZanShowZero = 16,
        PortionTermRow = 17,
        PrevRetroactionZenZan = 18,
        Pure = 19,
        Retroaction = 20,
        RetroactionBalance = 21,
        RetroactionChangedAppropriationOfSurplusTotal = 22,
        RetroactionPriorPeriodBalance = 23,
        SuppliedRow = 24,
        SuppliedRow2 = 25,
        Zan = 26,
        Zeikomi = 27,
        Zeinuki = 28,
        Zenzan = 29,
        ZenzanAndZan = 30,
        常時出力行 = 31,
    }
}
