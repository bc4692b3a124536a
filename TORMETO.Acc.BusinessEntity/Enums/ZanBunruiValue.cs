using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ZanBunruiValue の区分です。</summary>
    public enum ZanBunruiValue
    {
        All = 0,
    }
}
