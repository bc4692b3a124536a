/*
 * Gives lock outcomes as plain values; an unset field reads as IsLocked.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>LockResult の区分です。</summary>
    public enum LockResult
    {
        IsLocked = 0,
        IsRepeatedLock = 1,
        Status = 2,
    }
}
