using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BeginningBalanceType の区分です。</summary>
    public enum BeginningBalanceType
    {
        // 期首残高の 8 種類（円・外貨 × 科目・補助・部門・部門補助）。001 は同じ種類をファイルごとに別の名前で呼ぶので、別名は同じ値にする。
        /// <summary>科目</summary>
        AllPure = 0,
        /// <summary>部門別科目</summary>
        BuPureHojoIncludeAnother = 1,
        /// <summary>補助</summary>
        HojoStyle3 = 2,
        /// <summary>部門別補助</summary>
        HojoPseudoStyle3 = 3,
        /// <summary>外貨の科目</summary>
        ForeignCurrencyStyle = 4,
        /// <summary>外貨の部門別科目</summary>
        BuStyleFC = 5,
        /// <summary>外貨の補助</summary>
        HojoPseudoStyleFC = 6,
        /// <summary>外貨の部門別補助</summary>
        HojoPseudoStyle3FC = 7,
        KamokuBeginningBalance = AllPure,
        Kmk = AllPure,
        SegmentBeginningBalance = BuPureHojoIncludeAnother,
        Suspense = BuPureHojoIncludeAnother,
        DrCrBuId = BuPureHojoIncludeAnother,
        HojoBeginningBalance = HojoStyle3,
        KmkBu = HojoStyle3,
        Hojo = HojoStyle3,
        SegmentHojo = HojoPseudoStyle3,
        SuspenseBu = HojoPseudoStyle3,
        HojoBuId = HojoPseudoStyle3,
        CurrencyBeginningBalance = ForeignCurrencyStyle,
        KmkBatch = ForeignCurrencyStyle,
        CurrencySegment = BuStyleFC,
        CustomerBatch = BuStyleFC,
        CurrencyHojo = HojoPseudoStyleFC,
        KmkBuBatch = HojoPseudoStyleFC,
        CurrencySegmentHojo = HojoPseudoStyle3FC,
        CustomerBuBatch = HojoPseudoStyle3FC,
    }
}
