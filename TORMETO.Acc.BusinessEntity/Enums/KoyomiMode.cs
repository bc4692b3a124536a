using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>KoyomiMode の区分です。</summary>
    public enum KoyomiMode
    {
        /// <summary>西暦</summary>
        Seireki = 0,
        SeirekiNashi = 1,
        /// <summary>Seireki の別名。値 0 の名前 (ToString、Enum.GetName) は Western で、会社の操作ログの明細 (BEOperationLog.SetDetailsByEntity) に出ます。</summary>
        Western = Seireki,
        和暦 = 3,
    }
}
