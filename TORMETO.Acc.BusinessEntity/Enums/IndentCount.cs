/*
 * Defines an int enum numbered alphabetically, so One is 0, Two is 1 and Zero is 2.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>IndentCount の区分です。</summary>
    public enum IndentCount
    {
        One = 0,
        Two = 1,
        Zero = 2,
    }
}
