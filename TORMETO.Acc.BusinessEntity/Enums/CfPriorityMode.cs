using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CfPriorityMode の区分です。</summary>
    public enum CfPriorityMode
    {
        Hojo = 0,
        Kmk = 1,
        Normal = 2,
        Priority = 3,
    }
}
