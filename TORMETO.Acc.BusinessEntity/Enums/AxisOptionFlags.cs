/*
 * Declares option bits held in a long, one bit per member from bit 0 to bit 48, combined with |
 * and tested with &.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AxisOptionFlags の区分です。48 個のフラグが 1 ビットずつになるよう long です（int では 32 以上のシフトが下位のビットと重なる）。
    /// 呼び出し元が int にして調べるフラグ（UseMedicalAccount、KawariterikobiWithKarikatakanjyo）は int に収まるビットです。</summary>
    [Flags]
    public enum AxisOptionFlags : long
    {
        None = 0,
        AxisClone = 1 << 0,
        CarryForwardEditContentMode = 1 << 1,
        CompCode = 1 << 2,
        CreateLayoutTargetKmkRowOnly = 1 << 3,
        ExcludeHosai = 1 << 4,
        ExcludesBSIncome = 1 << 5,
        ExpandKmkAttributeGroup = 1 << 6,
        ForceHacihoOnly = 1 << 7,
        FromComp = 1 << 8,
        IgnoreBSIncome = 1 << 9,
        IgnoreContrastKmk = 1 << 10,
        IgnoreEarnedSurplus = 1 << 11,
        IgnoreEdit = 1 << 12,
        IgnoreEditing = 1 << 13,
        IgnoreErrorKmk = 1 << 14,
        IgnoreNeverOutputtedKmk = 1 << 15,
        IgnoreValuationResult = 1 << 16,
        IncludesCombine = 1 << 17,
        IncludesEdit = 1 << 18,
        IncludesLock = 1 << 19,
        InitDisplayMode = 1 << 20,
        IsForCalcZan = 1 << 21,
        IsIgnoreEdit = 1 << 22,
        IsSumKmkId = 1 << 23,
        IsSumNotListed = 1 << 24,
        Item = 1 << 25,
        KawariterikobiWithKarikatakanjyo = 1 << 26,
        Layout = 1 << 27,
        LooseCostAttachment = 1 << 28,
        MainKmk = 1 << 29,
        /// <summary>
        /// Members are ordered by name rather than by bit, so bit 44 sits among the lower bits
        /// here; check every member before picking a free bit (49 and up are unused).
        /// </summary>
        NoneGetAdditionalInformationDifferenceTarget = 1L << 44,
        /// <summary>
        /// From bit 31 up the shift uses 1L, because the int 1 &lt;&lt; 31 is negative and would
        /// widen to a long with bits 31 to 63 all set.
        /// </summary>
        NoneGetEdit = 1L << 31,
        NotKmkDefaultDrCr = 1L << 32,
        NotKmkLink = 1L << 33,
        NotMeisai = 1L << 34,
        OmitCloseAccount = 1L << 35,
        OmitDisplay = 1L << 36,
        OmitTrialDisplayOff = 1L << 37,
        Output = 1L << 38,
        PLData = 1L << 39,
        PastComparison = 1L << 40,
        RetrieveDisplaySetting = 1L << 41,
        SitekakuLimit = 1L << 42,
        Title = 1L << 43,
        /// <summary>
        /// Bit 30 is the highest bit written as an int shift; 1 &lt;&lt; 30 is 1073741824, still
        /// positive, so it widens to the same long bit.
        /// </summary>
        UseMedicalAccount = 1 << 30,
        合計試算表除外 = 1L << 45,
        残高リストのみ = 1L << 46,
        試し印字 = 1L << 47,
        限定なし = 1L << 48,
    }
}
