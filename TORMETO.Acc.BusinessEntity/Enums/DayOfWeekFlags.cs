using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>DayOfWeekFlags の区分です。</summary>
    [Flags]
    public enum DayOfWeekFlags
    {
        None = 0,
    }
}
