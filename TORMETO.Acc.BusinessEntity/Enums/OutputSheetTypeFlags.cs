using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>OutputSheetTypeFlags の区分です。</summary>
    [Flags]
    public enum OutputSheetTypeFlags
    {
        None = 0,
        Affiliated = 1 << 0,
        BS = 1 << 1,
        BSType01 = 1 << 2,
        BalanceSheet = 1 << 3,
        BalanceSheetNotes = 1 << 4,
        BuSheet = 1 << 5,
        CR = 1 << 6,
        CRType01 = 1 << 7,
        CapitalTransaction = 1 << 8,
        ChangeBalanceSheet = 1 << 9,
        ConditionSheet = 1 << 10,
        Cost = 1 << 11,
        CostVolumeProfitAnalysis = 1 << 12,
        Estimate = 1 << 13,
        ExceptProductionCost = 1 << 14,
        Execution = 1 << 15,
        FundsFlowStatement = 1 << 16,
        KANI_PRINT = 1 << 17,
        KmkBuSheet = 1 << 18,
        KmkSheet = 1 << 19,
        Left = 1 << 20,
        MfsBs = 1 << 21,
        Next = 1 << 22,
        Normal = 1 << 23,
        NotAffiliated = 1 << 24,
        OperatingStatement = 1 << 25,
        PL = 1 << 26,
        PLType01 = 1 << 27,
        ProductionCost = 1 << 28,
        ProfitAndLoad = 1 << 29,
        ProfitAndLossStatement = 1 << 30,
        Right = 1 << 31,
        S02 = 1 << 32,
        SG = 1 << 33,
        SOKUHO_AND_KANI = 1 << 34,
        SOKUHO_PRINT = 1 << 35,
        TotalCostVolumeProfitAnalysis = 1 << 36,
        割引手形 = 1 << 37,
        受取手形 = 1 << 38,
        支払手形 = 1 << 39,
        裏書手形 = 1 << 40,
    }
}
