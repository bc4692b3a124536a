using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BankTransferMode の区分です。</summary>
    public enum BankTransferMode
    {
        /// <summary>振込先にしない（振込先データを作らない）</summary>
        NotCreate = 0,
        /// <summary>振込先にする（振込先データを作る）</summary>
        Create = 1,
    }
}
