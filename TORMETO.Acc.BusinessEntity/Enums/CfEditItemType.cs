/*
 * Defines an int enum of four members numbered 0 to 3 in declaration order, so an unset value
 * reads as Blank.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CfEditItemType の区分です。</summary>
    public enum CfEditItemType
    {
        Blank = 0,
        Item = 1,
        Layout = 2,
        Name = 3,
    }
}
