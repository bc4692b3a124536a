/*
 * Declares AuxiliaryInputMode; None is 1, not 0, so a default-initialized field holds Manual.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AuxiliaryInputMode の区分です。</summary>
    public enum AuxiliaryInputMode
    {
        Manual = 0,
        None = 1,
        Reserve = 2,
        UpdateReserve = 3,
    }
}
