/*
 * Declares CalcUnitType with Day as 0 and Month as 1.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CalcUnitType の区分です。</summary>
    public enum CalcUnitType
    {
        Day = 0,
        Month = 1,
    }
}
