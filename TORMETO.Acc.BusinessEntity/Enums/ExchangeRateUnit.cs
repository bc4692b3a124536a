/*
 * Defines an int enum whose single member, YearlyExchangeRate, equals 0, the default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ExchangeRateUnit の区分です。</summary>
    public enum ExchangeRateUnit
    {
        YearlyExchangeRate = 0,
    }
}
