/*
 * Defines an int enum of three members numbered 0 to 2; the digits in their names are not their
 * values.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>GridNode の区分です。</summary>
    public enum GridNode
    {
        Column01 = 0,
        Column03 = 1,
        Column04 = 2,
    }
}
