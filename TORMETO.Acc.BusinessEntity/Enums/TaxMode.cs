using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TaxMode の区分です。</summary>
    public enum TaxMode
    {
        /// <summary>免税事業者</summary>
        Exemption = 0,
        /// <summary>簡易課税（売上を業種ごとに集計する）。値 1 の名前 (ToString、Enum.GetName) は RWSuppliedAtTaxRate で、会社の操作ログの明細 (BEOperationLog.SetDetailsByEntity) に出ます。</summary>
        RWSuppliedAtTaxRate = 1,
        /// <summary>一般課税（本則課税）</summary>
        General = 2,
    }
}
