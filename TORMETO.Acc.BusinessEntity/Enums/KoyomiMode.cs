using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>KoyomiMode の区分です。</summary>
    public enum KoyomiMode
    {
        Seireki = 0,
        SeirekiNashi = 1,
        /// <summary>西暦（Seireki の別名。手形期日管理帳票が条件の暦をこの名前で見ます）</summary>
        Western = Seireki,
        和暦 = 3,
    }
}
