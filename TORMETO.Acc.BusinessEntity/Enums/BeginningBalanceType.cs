using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BeginningBalanceType の区分です。</summary>
    public enum BeginningBalanceType
    {
        // 期首残高の 8 種類（円・外貨 × 科目・補助・部門・部門補助）。
        /// <summary>科目 (Tool.GetEnumFieldText は KamokuBeginningBalance を返し、期首残高の操作ログの概要と残高区分のエラーメッセージに出ます)</summary>
        [EnumFieldText("KamokuBeginningBalance")]
        Kmk = 0,
        /// <summary>部門別科目 (Tool.GetEnumFieldText は SegmentBeginningBalance を返し、期首残高の操作ログの概要と残高区分のエラーメッセージに出ます)</summary>
        [EnumFieldText("SegmentBeginningBalance")]
        BuKmk = 1,
        /// <summary>補助 (Tool.GetEnumFieldText は HojoBeginningBalance を返し、期首残高の操作ログの概要と残高区分のエラーメッセージに出ます)</summary>
        [EnumFieldText("HojoBeginningBalance")]
        Hojo = 2,
        /// <summary>部門別補助 (Tool.GetEnumFieldText は SegmentHojo を返し、期首残高の操作ログの概要と残高区分のエラーメッセージに出ます)</summary>
        [EnumFieldText("SegmentHojo")]
        BuHojo = 3,
        /// <summary>外貨の科目 (Tool.GetEnumFieldText は CurrencyBeginningBalance を返し、期首残高の操作ログの概要と残高区分のエラーメッセージに出ます)</summary>
        [EnumFieldText("CurrencyBeginningBalance")]
        KmkFC = 4,
        /// <summary>外貨の部門別科目 (Tool.GetEnumFieldText は CustomerBatch を返し、期首残高の操作ログの概要と残高区分のエラーメッセージに出ます)</summary>
        [EnumFieldText("CustomerBatch")]
        BuKmkFC = 5,
        /// <summary>外貨の補助 (Tool.GetEnumFieldText は HojoPseudoStyleFC を返し、期首残高の操作ログの概要と残高区分のエラーメッセージに出ます)</summary>
        [EnumFieldText("HojoPseudoStyleFC")]
        HojoFC = 6,
        /// <summary>外貨の部門別補助 (Tool.GetEnumFieldText は HojoPseudoStyle3FC を返し、期首残高の操作ログの概要と残高区分のエラーメッセージに出ます)</summary>
        [EnumFieldText("HojoPseudoStyle3FC")]
        BuHojoFC = 7,

        #region 別名

        /// <summary>Kmk の別名（このリポジトリの外の呼び出し元が使う名前）。</summary>
        KamokuBeginningBalance = Kmk,

        #endregion
    }
}
