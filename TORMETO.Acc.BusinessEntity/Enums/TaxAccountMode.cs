using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TaxAccountMode の区分です。</summary>
    /// <remarks>
    /// 期末更新の繰越は税抜 (Exclude) と税込 (Include) の 2 つです (BCAnnualUpdate.IsSameCarryingOverMode が受け付ける名前)。
    /// 期末更新の移行 (BCAnnualUpdateMethodContext、TransferDetailPastZan) は同じ 2 つを別の名前で呼ぶので、それらは別名です。
    /// 税込の繰越は消費税額を残高に含めます。
    /// </remarks>
    public enum TaxAccountMode
    {
        #region 値

        Exclude = 0,
        Include = 1,

        #endregion

        #region 別名

        /// <summary>税抜の繰越 (残高を繰越し)。Exclude の別名。</summary>
        NonTax = Exclude,
        /// <summary>税込の繰越 (期末自動仕訳と残高を繰越し)。Include の別名。</summary>
        Tax = Include,
        /// <summary>税込の繰越。Include の別名。</summary>
        TaxOut = Include,

        #endregion
    }
}
