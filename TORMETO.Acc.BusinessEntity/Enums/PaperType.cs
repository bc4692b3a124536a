/*
 * Gives the paper for a sheet as plain values, where some names share one value. Enum.Parse of
 * "BS", "BalanceSheet" or "BSType01" gives 3, "CR", "Cost" or "CRType01" gives 9, and "PL" or
 * "PLType01" gives 29. ToString of a shared value returns just one of its names. The values skip
 * several numbers, so not every int maps to a name.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>PaperType の区分です。試算表の体系の用紙は、貸借対照表が BSType01、損益計算書が PLType01、製造原価報告書が CRType01 です。</summary>
    /// <remarks>
    /// BS・BalanceSheet・PL・CR・Cost はそれらと同じ値の名前です。AxisTool.GetPaperTypeList が出力する帳票の種類（OutputSheetTypeFlags）の
    /// 値の名前で用紙区分を引くので残しています。
    /// </remarks>
    public enum PaperType
    {
        /// <summary>
        /// Sets BLANK to 0, so it is what an unset field holds.
        /// </summary>
        BLANK = 0,
        /// <summary>BSType01（OutputSheetTypeFlags.BS の名前で引く用紙区分）</summary>
        BS = BSType01,
        BSAndPL = 2,
        BSType01 = 3,
        /// <summary>BSType01（OutputSheetTypeFlags.BalanceSheet の名前で引く用紙区分）</summary>
        BalanceSheet = BSType01,
        /// <summary>
        /// Bs (6) is a different value from BS (3), and likewise Pl (36) is different from PL (29),
        /// so the case of a name passed to Enum.Parse decides the paper.
        /// </summary>
        Bs = 6,
        /// <summary>CRType01（OutputSheetTypeFlags.CR の名前で引く用紙区分）</summary>
        CR = CRType01,
        CRType01 = 9,
        Category4 = 10,
        ChangeBalanceSheet = 11,
        /// <summary>CRType01（OutputSheetTypeFlags.Cost の名前で引く用紙区分）</summary>
        Cost = CRType01,
        Cs = 13,
        Estimate = 14,
        Execution = 15,
        Hankan = 17,
        Horizontal = 18,
        KM = 19,
        Kaikei = 20,
        Kanzyo = 21,
        ManufacturingCostStatement = 25,
        NONE = 26,
        /// <summary>PLType01（OutputSheetTypeFlags.PL の名前で引く用紙区分）</summary>
        PL = PLType01,
        PLType01 = 29,
        PT_J = 30,
        PT_T = 31,
        PT_U = 32,
        Paper5 = 33,
        Pl = 36,
        ProductionCost = 37,
        ProfitAndLossStatement = 39,
        SE = 41,
        SG = 42,
        SellingExpenseStatement = 43,
        Sonota = 44,
        Soutou = 45,
        Sr = 46,
        Ss = 47,
        TrialBalanceStatement = 48,
        Width8 = 49,
        ひな形貸借対照表 = 50,
        合計試算表項目 = 51,
        損益計算書 = 52,
        整理ⅠB = 53,
        貸借対照表 = 54,
    }
}
