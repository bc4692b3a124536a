/*
 * Gives the kinds of list condition as plain values. Bu (0) and Bumon (1) are separate values, as
 * are Hojo, KyotsuHojo and CommonHojo.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ListConditionType の区分です。</summary>
    public enum ListConditionType
    {
        Bu = 0,
        Bumon = 1,
        CommonHojo = 2,
        EmployeeOnly = 3,
        Hojo = 4,
        KyotsuHojo = 5,
        Rem = 6,
        SystemCommon = 7,
        Tekiyo = 8,
    }
}
