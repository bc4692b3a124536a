/*
 * Lists account-title attribute kinds as plain values, not flags. Names that differ only in case
 * or spelling are separate values: ALL is 0 and All is 2, Non is 13 and None is 14, PL is 17 and
 * Pl is 19. A field of this type left unset holds ALL.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>KmkAttributeType の区分です。</summary>
    public enum KmkAttributeType
    {
        ALL = 0,
        AccountTitle = 1,
        All = 2,
        AuxiliaryInformation = 3,
        BSPL = 4,
        BUAndBuGroup = 5,
        Both = 6,
        Bu = 7,
        CarryForward = 8,
        Hojo = 9,
        Indeterminate = 10,
        Net = 11,
        NoKmkAttribute = 12,
        Non = 13,
        None = 14,
        NotAffected = 15,
        Nrm = 16,
        PL = 17,
        PLAccount = 18,
        Pl = 19,
        PlAndOrderManagement = 20,
        PrimaryAccount = 21,
        ProfitAndLossStatement = 22,
        Stamp = 23,
        Storage = 24,
        Undefined = 25,
        ValuationCount = 26,
        Zan = 27,
        Zenbu = 28,
        Zero = 29,
    }
}
