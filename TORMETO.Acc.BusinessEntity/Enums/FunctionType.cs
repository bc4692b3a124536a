/*
 * Defines an int enum of four members numbered 0 to 3 alphabetically, with Application as the
 * default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>FunctionType の区分です。</summary>
    public enum FunctionType
    {
        Application = 0,
        Bu = 1,
        Kmk = 2,
        Maintenance = 3,
    }
}
