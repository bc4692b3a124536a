/*
 * Defines an int enum of two members numbered 0 and 1, with MLBank as the default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ExternalMasterType の区分です。</summary>
    public enum ExternalMasterType
    {
        MLBank = 0,
        MoneyLook = 1,
    }
}
