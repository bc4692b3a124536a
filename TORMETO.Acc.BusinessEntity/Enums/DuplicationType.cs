using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>DuplicationType の区分です。</summary>
    public enum DuplicationType
    {
        Annual = 0,
        CF = 1,
        Copy = 2,
        Default = 3,
        None = 4,
        Pattern = 5,
        Replace = 6,
        Responding = 7,
        Temporary = 8,
    }
}
