/*
 * Defines an int enum of 35 members numbered 0 to 34 in ordinal name order, with the three
 * Japanese names last at 32 to 34.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>InputProgramClass の区分です。</summary>
    public enum InputProgramClass
    {
        A811 = 0,
        Allocation = 1,
        AllocationInputProgram = 2,
        BankTransfer = 3,
        DateSettlement = 4,
        Depreciation = 5,
        GeneralInputModeDay = 6,
        GeneralInputModeMonth = 7,
        GeneralSafeInputMode = 8,
        Keiri = 9,
        KeiriFpcSlip = 10,
        KeiriPcClose = 11,
        KoteisisanKenkyu = 12,
        /// <summary>
        /// NoAssign is 13, not 0, so default(InputProgramClass) and any zero-filled field hold
        /// A811.
        /// </summary>
        NoAssign = 13,
        Okaikeionline = 14,
        Payment = 15,
        PickUpFromOriginalSlip = 16,
        PickUpFromOriginalSlipRegPcClose = 17,
        PickUpFromPreparation = 18,
        PickUpFromPreparationRegPcClose = 19,
        /// <summary>
        /// ReverseSlip, ReverseSlip_TaxOrg and ReverseSlip_TaxOrg_SP are three separate values, 20
        /// to 22, not flags to combine.
        /// </summary>
        ReverseSlip = 20,
        ReverseSlip_TaxOrg = 21,
        ReverseSlip_TaxOrg_SP = 22,
        Salary = 23,
        Simple = 24,
        SimpleInputMode = 25,
        SimpleInputModeHighSpeed = 26,
        Slip = 27,
        TaxClassModify = 28,
        Tenrenjikou = 29,
        Torihiki = 30,
        TransportSlipCallUp = 31,
        内訳検索 = 32,
        取引摘要検索 = 33,
        春秋開始残高入力 = 34,
    }
}
