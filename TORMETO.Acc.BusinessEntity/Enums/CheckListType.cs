/*
 * Defines an int enum whose one member, OnlyHeader, is 0 and so also the default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CheckListType の区分です。</summary>
    public enum CheckListType
    {
        OnlyHeader = 0,
    }
}
