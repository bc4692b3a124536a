using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>OperationType の区分です。</summary>
    public enum OperationType
    {
        Add = 0,
        Create = 1,
        Delete = 2,
        Erase = 3,
        Insert = 4,
        Modify = 5,
        Remove = 6,
        Update = 7,
    }
}
