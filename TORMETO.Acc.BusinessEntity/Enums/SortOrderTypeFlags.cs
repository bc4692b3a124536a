using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>SortOrderTypeFlags の区分です。</summary>
    [Flags]
    public enum SortOrderTypeFlags
    {
        /// <summary>
        /// Only None is defined, so no other bit has a name.
        /// </summary>
        None = 0,
    }
}
