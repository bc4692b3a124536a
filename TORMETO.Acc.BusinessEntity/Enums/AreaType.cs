/*
 * Declares AreaType with four members numbered 0 to 3.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AreaType の区分です。</summary>
    public enum AreaType
    {
        // 条件の既定（値を入れない検索）は当年度の領域
        ThisArea = 0,
        /// <summary>
        /// Previous (1) and PreviousArea (2) are separate values and do not compare equal.
        /// </summary>
        Previous = 1,
        PreviousArea = 2,
        ThisKishuSettlement = 3,
    }
}
