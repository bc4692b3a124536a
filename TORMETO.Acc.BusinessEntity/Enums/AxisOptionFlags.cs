using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AxisOptionFlags の区分です。</summary>
    [Flags]
    public enum AxisOptionFlags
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
        NoneGetAdditionalInformationDifferenceTarget = 1 << 30,
        NoneGetEdit = 1 << 31,
        NotKmkDefaultDrCr = 1 << 32,
        NotKmkLink = 1 << 33,
        NotMeisai = 1 << 34,
        OmitCloseAccount = 1 << 35,
        OmitDisplay = 1 << 36,
        OmitTrialDisplayOff = 1 << 37,
        Output = 1 << 38,
        PLData = 1 << 39,
        PastComparison = 1 << 40,
        RetrieveDisplaySetting = 1 << 41,
        SitekakuLimit = 1 << 42,
        Title = 1 << 43,
        UseMedicalAccount = 1 << 44,
        合計試算表除外 = 1 << 45,
        残高リストのみ = 1 << 46,
        試し印字 = 1 << 47,
        限定なし = 1 << 48,
    }
}
