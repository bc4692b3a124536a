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
        None = NotCreate,
        /// <summary>振込先にする（振込先データを作る）。依頼書・振込先の設定で呼び名が異なる同じ値。</summary>
        Create = 1,
        Header = Create,
        On = Create,
        設定対象 = Create,
    }
}
