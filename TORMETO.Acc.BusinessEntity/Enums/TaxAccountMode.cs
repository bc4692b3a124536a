using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TaxAccountMode の区分です。</summary>
    /// <remarks>
    /// 期末更新の繰越は税抜 (Exclude) と税込 (Include) の 2 つです。
    /// 税込の繰越は消費税額を残高に含めます。
    /// </remarks>
    public enum TaxAccountMode
    {
        #region 値

        Exclude = 0,
        Include = 1,

        #endregion
    }
}
