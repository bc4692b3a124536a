/*
 * Defines an int enum of three members numbered 0 to 2, with Kesseisho as the default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>DisplayMode の区分です。</summary>
    public enum DisplayMode
    {
        Kesseisho = 0,
        計算行 = 1,
        部分合計 = 2,
    }
}
