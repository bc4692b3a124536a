/*
 * Defines an int enum whose single member, OverFlowDifference, is 0 and so also the default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ExchangeDataResultType の区分です。</summary>
    public enum ExchangeDataResultType
    {
        OverFlowDifference = 0,
    }
}
