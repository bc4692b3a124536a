/*
 * Defines an int enum whose single member, NotBuDiv, is 0 and thus the default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>EdpartmentvalueStatus の区分です。</summary>
    public enum EdpartmentvalueStatus
    {
        NotBuDiv = 0,
    }
}
