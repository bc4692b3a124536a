using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BudgetManagement の区分です。</summary>
    public enum BudgetManagement
    {
        Hojo = 0,
        Manage = 1,
        Month = 2,
        Overview = 3,
        Precision = 4,
        Rem = 5,
    }
}
