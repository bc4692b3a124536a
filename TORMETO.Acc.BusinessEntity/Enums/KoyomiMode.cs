using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>KoyomiMode の区分です。</summary>
    public enum KoyomiMode
    {
        Seireki = 0,
        SeirekiNashi = 1,
        Western = 2,
        和暦 = 3,
    }
}
