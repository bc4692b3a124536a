/*
 * Declares ABCClass with a single member, None, stored as 0.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ABCClass の区分です。</summary>
    public enum ABCClass
    {
        None = 0,
    }
}
