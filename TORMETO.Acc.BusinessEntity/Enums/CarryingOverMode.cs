using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CarryingOverMode の区分です。</summary>
    /// <remarks>
    /// 前期からの繰越方法です。期末更新 (BCAnnualUpdateMethodContext) が更新先の会社に書く名前と、繰越方法を読む
    /// BCAnnualUpdate.IsSameCarryingOverMode、BCBalanceVerification の名前は違うので、同じ方法の名前は別名です。
    /// 期末更新で作った会社でなければ不明 (None) です。
    /// </remarks>
    public enum CarryingOverMode
    {
        #region 値

        /// <summary>不明</summary>
        None = 0,
        /// <summary>従来どおり繰越 (会社設定モード)</summary>
        TaxLess = 1,
        /// <summary>税抜繰越</summary>
        TaxExclude = 2,
        /// <summary>税込繰越</summary>
        TaxInclude = 3,
        /// <summary>集約 (統合領域)</summary>
        Decline = 4,

        #endregion

        #region 別名

        /// <summary>残高を繰越し (税抜の繰越)。TaxExclude の別名。</summary>
        ExceptProvisional = TaxExclude,
        /// <summary>期末自動仕訳と残高を繰越し (税込の繰越)。TaxInclude の別名。</summary>
        ApartFromPermanent = TaxInclude,
        /// <summary>税込の繰越 (BCBalanceVerification は消費税額を残高に含める)。TaxInclude の別名。</summary>
        TaxConsumptionTaxSeisan = TaxInclude,

        #endregion
    }
}
