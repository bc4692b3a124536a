/*
 * Defines an int enum of four members numbered 0 to 3, in which IsNotUnique (0) and NotUnique (1)
 * are distinct values.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>FnUniqueItemType の区分です。</summary>
    public enum FnUniqueItemType
    {
        IsNotUnique = 0,
        NotUnique = 1,
        WithholdTaxDiscount = 2,
        WithholdTaxTax = 3,
    }
}
