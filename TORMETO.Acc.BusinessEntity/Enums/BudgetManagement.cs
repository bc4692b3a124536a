using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BudgetManagement の区分です。補助別（Precision）と摘要別（Overview）は、呼び出し元ごとの名前（Hojo、Rem）を同じ値の別名にしています。</summary>
    public enum BudgetManagement
    {
        Hojo = Precision,
        Manage = 1,
        Month = 2,
        Overview = 3,
        Precision = 4,
        Rem = Overview,
    }
}
