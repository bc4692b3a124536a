/*
 * Defines an int enum of five members numbered 0 to 4, with データベースの科目名 last at 4 and Category1 as
 * the default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>FsItemNameType の区分です。</summary>
    public enum FsItemNameType
    {
        Category1 = 0,
        Category2 = 1,
        NormalInEvenLayout = 2,
        ReverseInOddLayout = 3,
        データベースの科目名 = 4,
    }
}
