using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AreaType の区分です。</summary>
    public enum AreaType
    {
        Previous = 0,
        PreviousArea = 1,
        ThisArea = 2,
        ThisKishuSettlement = 3,
    }
}
