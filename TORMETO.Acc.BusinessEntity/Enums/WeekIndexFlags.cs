using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>WeekIndexFlags の区分です。</summary>
    [Flags]
    public enum WeekIndexFlags
    {
        None = 0,
    }
}
