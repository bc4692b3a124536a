/*
 * Declares CalculationByType with Kmk as 0 and KmkHojo as 1.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CalculationByType の区分です。</summary>
    public enum CalculationByType
    {
        Kmk = 0,
        KmkHojo = 1,
    }
}
