/*
 * Defines an int enum of five members numbered 0 to 4 alphabetically; ExistError is the default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ErrorType の区分です。</summary>
    public enum ErrorType
    {
        ExistError = 0,
        ExistUse = 1,
        HasError = 2,
        LockErrorExists = 3,
        Unique = 4,
    }
}
