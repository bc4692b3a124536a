using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TaxAccountMode の区分です。</summary>
    public enum TaxAccountMode
    {
        Exclude = 0,
        Include = 1,
        NonTax = 2,
        Tax = 3,
        TaxOut = 4,
    }
}
