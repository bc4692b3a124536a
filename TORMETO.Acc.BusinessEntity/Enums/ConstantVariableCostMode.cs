/*
 * Defines an int enum of five members numbered 0 to 4 in alphabetical order, so the default value
 * is FixedCost.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ConstantVariableCostMode の区分です。</summary>
    public enum ConstantVariableCostMode
    {
        FixedCost = 0,
        ForConstantAndVariableCost = 1,
        ForVariableCost = 2,
        SalesAmount = 3,
        VariableCost = 4,
    }
}
