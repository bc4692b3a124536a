/*
 * Declares BankTransferState; No (0) is the default for a new field, and Transferred is 1.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BankTransferState の区分です。</summary>
    public enum BankTransferState
    {
        No = 0,
        /// <summary>転送済み（銀行振込依頼書に出力済み）</summary>
        Transferred = 1,
    }
}
