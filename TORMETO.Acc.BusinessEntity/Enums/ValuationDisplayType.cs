using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ValuationDisplayType の区分です。</summary>
    public enum ValuationDisplayType
    {
        /// <summary>
        /// Add is 0, so an unset display type reads as Add.
        /// </summary>
        Add = 0,
        DisplayChildKmk = 1,
        DisplayParentKmk = 2,
        KIJUN_GAKU = 3,
        Minus = 4,
        YORI_HIKIBI_GENKA_SIKIJIKAN_TO_GENSON = 5,
    }
}
