using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CarryingOverMode の区分です。</summary>
    /// <remarks>
    /// 前期からの繰越方法です。期末更新 (BCAnnualUpdateMethodContext) が更新先の会社に書きます。
    /// 期末更新で作った会社でなければ不明 (None) です。
    /// </remarks>
    public enum CarryingOverMode
    {
        #region 値

        /// <summary>不明</summary>
        None = 0,
        /// <summary>従来どおり繰越 (会社設定モード)</summary>
        TaxLess = 1,
        /// <summary>税抜繰越 (残高を繰越し)</summary>
        TaxExclude = 2,
        /// <summary>税込繰越 (期末自動仕訳と残高を繰越し)</summary>
        TaxInclude = 3,
        /// <summary>集約 (統合領域)</summary>
        Decline = 4,

        #endregion

        #region 別名

        /// <summary>TaxExclude の別名。値 2 の名前 (ToString、Enum.GetName) は ExceptProvisional で、会社の操作ログの明細 (BEOperationLog.SetDetailsByEntity) に出ます。</summary>
        ExceptProvisional = TaxExclude,
        /// <summary>TaxInclude の別名。値 3 の名前は ApartFromPermanent で、会社の操作ログの明細に出ます。</summary>
        ApartFromPermanent = TaxInclude,

        #endregion
    }
}
