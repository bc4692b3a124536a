using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>FractionRoundType の区分です。</summary>
    public enum FractionRoundType
    {
        RoundDown = 0,
        RoundOff = 1,
        RoundUp = 2,
    }
}
