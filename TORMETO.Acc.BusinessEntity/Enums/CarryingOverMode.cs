using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CarryingOverMode の区分です。</summary>
    public enum CarryingOverMode
    {
        ApartFromPermanent = 0,
        Decline = 1,
        ExceptProvisional = 2,
        None = 3,
        TaxConsumptionTaxSeisan = 4,
        TaxExclude = 5,
        TaxInclude = 6,
        TaxLess = 7,
    }
}
