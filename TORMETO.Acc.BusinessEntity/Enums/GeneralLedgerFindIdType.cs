/*
 * Defines an int enum of seven members numbered 0 to 6, where each WithAdditionalColumns member is
 * one above its base: FD is 2 and 3, Kaikei is 4 and 5.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>GeneralLedgerFindIdType の区分です。</summary>
    public enum GeneralLedgerFindIdType
    {
        Bank = 0,
        Cash = 1,
        FD = 2,
        FDWithAdditionalColumns = 3,
        Kaikei = 4,
        KaikeiWithAdditionalColumns = 5,
        KaikeiWithHojo = 6,
    }
}
