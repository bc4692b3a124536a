using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>McaFinancialDeliverablesDisplayItemType の区分です。</summary>
    public enum McaFinancialDeliverablesDisplayItemType
    {

    }
}
