using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BankTransferState の区分です。</summary>
    public enum BankTransferState
    {
        No = 0,
    }
}
