/*
 * Marks output sheets as flags over a long, so the 1L shifts reach bit 40 without overflow. Bits
 * 5, 18 to 20, 22, 31 and 34 have no name. Sheets are combined with | and tested with HasFlag.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>OutputSheetTypeFlags の区分です。</summary>
    [Flags]
    public enum OutputSheetTypeFlags : long
    {
        None = 0,
        Affiliated = 1L << 0,
        BS = 1L << 1,
        BSType01 = 1L << 2,
        BalanceSheet = 1L << 3,
        BalanceSheetNotes = 1L << 4,
        CR = 1L << 6,
        CRType01 = 1L << 7,
        CapitalTransaction = 1L << 8,
        ChangeBalanceSheet = 1L << 9,
        ConditionSheet = 1L << 10,
        Cost = 1L << 11,
        CostVolumeProfitAnalysis = 1L << 12,
        Estimate = 1L << 13,
        ExceptProductionCost = 1L << 14,
        Execution = 1L << 15,
        FundsFlowStatement = 1L << 16,
        KANI_PRINT = 1L << 17,
        MfsBs = 1L << 21,
        Normal = 1L << 23,
        NotAffiliated = 1L << 24,
        OperatingStatement = 1L << 25,
        PL = 1L << 26,
        PLType01 = 1L << 27,
        ProductionCost = 1L << 28,
        ProfitAndLoad = 1L << 29,
        ProfitAndLossStatement = 1L << 30,
        S02 = 1L << 32,
        SG = 1L << 33,
        /// <summary>
        /// Joins bits 17 and 35, giving 131072 + 34359738368 = 34359869440.
        /// HasFlag(SOKUHO_AND_KANI) is true only when both bits are set.
        /// </summary>
        SOKUHO_AND_KANI = KANI_PRINT | SOKUHO_PRINT,
        SOKUHO_PRINT = 1L << 35,
        TotalCostVolumeProfitAnalysis = 1L << 36,
        割引手形 = 1L << 37,
        受取手形 = 1L << 38,
        支払手形 = 1L << 39,
        裏書手形 = 1L << 40,
    }
}
