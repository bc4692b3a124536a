/*
 * Declares BuOrderType with three members numbered 0 to 2, with OrderBusiness as the default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BuOrderType の区分です。</summary>
    public enum BuOrderType
    {
        OrderBusiness = 0,
        SpecifiedBuId = 1,
        SyosaiBu = 2,
    }
}
