using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TaxMode の区分です。</summary>
    public enum TaxMode
    {
        Exemption = 0,
        RWSuppliedAtTaxRate = 1,
        Simplified = 2,
    }
}
