/*
 * Gives selection scopes as plain values, so a selection holds exactly one of them. Names that
 * differ only by case or spelling are distinct: ALL is 0 and All is 1, SelectAll is 22, and TOTAL
 * (27) differs from TotalCompany (28). An unset field holds ALL.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>SelectType の区分です。</summary>
    public enum SelectType
    {
        ALL = 0,
        All = 1,
        AllBu = 2,
        AllCompany = 3,
        AllSelected = 4,
        All_Bu = 5,
        All_Details = 6,
        BankTransferOutput = 7,
        BuGroupAll = 8,
        BuNoSelect = 9,
        BuTotal = 10,
        Details = 11,
        From = 12,
        Group = 13,
        GroupFrom = 14,
        HeadOfficeOutput = 15,
        NonSelection = 16,
        None = 17,
        NotUsed = 18,
        Output_FilterBankTransferState = 19,
        PinpointBu = 20,
        Seg3NullZenBu = 21,
        SelectAll = 22,
        SelectCompany = 23,
        SelectedNoUse = 24,
        SingleBu = 25,
        Specified = 26,
        TOTAL = 27,
        TotalCompany = 28,
        UnManagedBu = 29,
        UnSelected = 30,
    }
}
