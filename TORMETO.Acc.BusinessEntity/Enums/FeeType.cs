/*
 * Defines an int enum of seven members numbered 0 to 6; NONE is 4, so default(FeeType) is INPUT.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>FeeType の区分です。</summary>
    public enum FeeType
    {
        INPUT = 0,
        Included = 1,
        InputForbidden = 2,
        Master = 3,
        NONE = 4,
        NotIncluded = 5,
        SpecifiedFee = 6,
    }
}
