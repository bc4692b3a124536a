/*
 * Defines an int enum of two members numbered 0 and 1, with MaxCount as the default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ItemizedStateType の区分です。</summary>
    public enum ItemizedStateType
    {
        MaxCount = 0,
        Over500K = 1,
    }
}
