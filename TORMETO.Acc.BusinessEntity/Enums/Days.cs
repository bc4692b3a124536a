/*
 * Defines an int enum whose only member, None, is 0.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>Days の区分です。</summary>
    public enum Days
    {
        None = 0,
    }
}
