using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BankTransferMode の区分です。</summary>
    public enum BankTransferMode
    {
        Create = 0,
        Header = 1,
        None = 2,
        NotCreate = 3,
        On = 4,
        設定対象 = 5,
    }
}
