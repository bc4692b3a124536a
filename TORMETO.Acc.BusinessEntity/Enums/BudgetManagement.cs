using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BudgetManagement の区分です。補助別は Precision、摘要別は Overview です。</summary>
    public enum BudgetManagement
    {
        /// <summary>Precision の別名。値 4 の名前 (ToString、Enum.GetName) は Hojo で、予算区分の操作ログの明細 (予算管理方法) に出ます。</summary>
        Hojo = Precision,
        Manage = 1,
        Month = 2,
        Overview = 3,
        Precision = 4,
    }
}
