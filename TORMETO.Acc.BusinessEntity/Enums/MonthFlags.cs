using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>MonthFlags の区分です。</summary>
    [Flags]
    public enum MonthFlags
    {
        None = 0,
    }
}
