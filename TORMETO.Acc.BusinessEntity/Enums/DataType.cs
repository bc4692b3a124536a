/*
 * Defines an int enum of 47 members numbered 0 to 46 in ordinal name order, so upper-case names
 * come first and diffRow, fcRow and kmkRow end the list.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>DataType の区分です。</summary>
    public enum DataType
    {
        AboveTaxableMoney3 = 0,
        AboveTaxableMoney5 = 1,
        AboveTaxableMoney8 = 2,
        BlankHojoData = 3,
        Brougt = 4,
        Budget_HorizontalBar = 5,
        BuyKngk = 6,
        BuyKngk8k = 7,
        Carried = 8,
        Data = 9,
        Detail = 10,
        Diff = 11,
        Difference = 12,
        DomesticTaxExemption = 13,
        DomesticTaxed = 14,
        /// <summary>
        /// ERROR is 15, an ordinary value in the middle of the range, not a marker at either end.
        /// </summary>
        ERROR = 15,
        ForeignCurrency = 16,
        ForeignTaxExemption = 17,
        ForeignTaxed = 18,
        Head = 19,
        Header = 20,
        Interdivisional = 21,
        Kmk = 22,
        KmkCalculateLine = 23,
        KmkHeader = 24,
        KmkOffset = 25,
        Line = 26,
        /// <summary>
        /// None is 27, not 0, so default(DataType) and any zero-filled field hold
        /// AboveTaxableMoney3 rather than None.
        /// </summary>
        None = 27,
        Normal = 28,
        NormalBuRow = 29,
        NormalData = 30,
        NormalKmkRow = 31,
        Offset = 32,
        Other = 33,
        PileTaxMoney = 34,
        SomethingTaxClassCode = 35,
        Space = 36,
        StandardTaxableValue = 37,
        Subtotal = 38,
        SubtotalExclShortTermFinancialStuffAndTradingSecurities = 39,
        TaxClassRow = 40,
        TaxMoney = 41,
        Total = 42,
        TotalRow = 43,
        diffRow = 44,
        fcRow = 45,
        kmkRow = 46,
    }
}
