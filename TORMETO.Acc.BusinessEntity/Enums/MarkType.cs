/*
 * Gives the sign of a mark; an unset field reads as Minus.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>MarkType の区分です。</summary>
    public enum MarkType
    {
        Minus = 0,
        Plus = 1,
    }
}
