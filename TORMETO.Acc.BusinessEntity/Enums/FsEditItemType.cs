/*
 * Defines an int enum of 36 members numbered 0 to 36 in ordinal name order with 29 skipped, so
 * (FsEditItemType)29 has no name.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>FsEditItemType の区分です。</summary>
    public enum FsEditItemType
    {
        Addition = 0,
        Assemble = 1,
        BlockedException = 2,
        Calculation = 3,
        Cancellation = 4,
        ChangeBorderLine = 5,
        Character = 6,
        Chou = 7,
        CollectKmk = 8,
        Expression = 9,
        Free = 10,
        FreeItem = 11,
        FreeText = 12,
        Image = 13,
        InsertPage = 14,
        InsertText = 15,
        /// <summary>名称変更（パターンの編集で項目名を登録し、決算書の計算に反映する）</summary>
        ItemName = 16,
        Kanpyo = 17,
        KmkCalcValue = 18,
        KmkTitle = 19,
        KuubanKaishi = 20,
        Lining = 21,
        MoneyValue = 22,
        /// <summary>
        /// None is 23, so default(FsEditItemType) and any zero-filled field hold Addition rather
        /// than None.
        /// </summary>
        None = 23,
        Notes = 24,
        Notes0 = 25,
        PageBreak = 26,
        Position = 27,
        Rename = 28,
        /// <summary>
        /// Numbering jumps from Rename (28) to RenewPosition (30), so code that walks the values by
        /// counting up from 0 meets an unnamed 29.
        /// </summary>
        RenewPosition = 30,
        Shrink = 31,
        String = 32,
        TaKansanSagakutou = 33,
        Text = 34,
        Title = 35,
        VerticalLine = 36,
    }
}
