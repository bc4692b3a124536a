using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ComparisonType の区分です。</summary>
    public enum ComparisonType
    {
        Past_1_2 = 0,
    }
}
