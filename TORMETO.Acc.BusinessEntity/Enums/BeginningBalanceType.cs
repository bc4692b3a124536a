using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BeginningBalanceType の区分です。</summary>
    public enum BeginningBalanceType
    {
        // 期首残高の 8 種類（円・外貨 × 科目・補助・部門・部門補助）。
        /// <summary>科目 (Tool.GetEnumFieldText は AllPure を返し、期首残高の操作ログの概要と残高区分のエラーメッセージに出ます)</summary>
        [EnumFieldText("AllPure")]
        Kmk = 0,
        /// <summary>部門別科目 (Tool.GetEnumFieldText は BuPureHojoIncludeAnother を返し、期首残高の操作ログの概要と残高区分のエラーメッセージに出ます)</summary>
        [EnumFieldText("BuPureHojoIncludeAnother")]
        BuKmk = 1,
        /// <summary>補助 (Tool.GetEnumFieldText は HojoStyle3 を返し、期首残高の操作ログの概要と残高区分のエラーメッセージに出ます)</summary>
        [EnumFieldText("HojoStyle3")]
        Hojo = 2,
        /// <summary>部門別補助 (Tool.GetEnumFieldText は HojoPseudoStyle3 を返し、期首残高の操作ログの概要と残高区分のエラーメッセージに出ます)</summary>
        [EnumFieldText("HojoPseudoStyle3")]
        BuHojo = 3,
        /// <summary>外貨の科目 (Tool.GetEnumFieldText は ForeignCurrencyStyle を返し、期首残高の操作ログの概要と残高区分のエラーメッセージに出ます)</summary>
        [EnumFieldText("ForeignCurrencyStyle")]
        KmkFC = 4,
        /// <summary>外貨の部門別科目 (Tool.GetEnumFieldText は BuStyleFC を返し、期首残高の操作ログの概要と残高区分のエラーメッセージに出ます)</summary>
        [EnumFieldText("BuStyleFC")]
        BuKmkFC = 5,
        /// <summary>外貨の補助 (Tool.GetEnumFieldText は HojoPseudoStyleFC を返し、期首残高の操作ログの概要と残高区分のエラーメッセージに出ます)</summary>
        [EnumFieldText("HojoPseudoStyleFC")]
        HojoFC = 6,
        /// <summary>外貨の部門別補助 (Tool.GetEnumFieldText は HojoPseudoStyle3FC を返し、期首残高の操作ログの概要と残高区分のエラーメッセージに出ます)</summary>
        [EnumFieldText("HojoPseudoStyle3FC")]
        BuHojoFC = 7,
    }
}
