using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BeginningBalanceType の区分です。</summary>
    public enum BeginningBalanceType
    {
        // 期首残高の 8 種類（円・外貨 × 科目・補助・部門・部門補助）。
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
    }
}
