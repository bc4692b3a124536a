/*
 * Declares AxisType with three members, Add, Contrast and Master, numbered 0 to 2.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AxisType の区分です。</summary>
    public enum AxisType
    {
        Add = 0,
        Contrast = 1,
        Master = 2,
    }
}
