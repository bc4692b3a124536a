/*
 * Declares AccountFormOutType with five members numbered 0 to 4 in alphabetical order of name.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AccountFormOutType の区分です。</summary>
    public enum AccountFormOutType
    {
        Hyojijun = 0,
        Kashikata = 1,
        No = 2,
        Simple = 3,
        Special = 4,
    }
}
