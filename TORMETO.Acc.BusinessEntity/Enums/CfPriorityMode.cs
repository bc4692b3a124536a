using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CfPriorityMode の区分です。</summary>
    public enum CfPriorityMode
    {
        /// <summary>優先（補助科目の設定を優先。補助ごとの残高で計算する）</summary>
        Hojo = 0,
        /// <summary>通常（科目の設定を優先。科目ごとの残高で計算する）</summary>
        Kmk = 1,
        /// <summary>Hojo の別名。値 0 の名前 (ToString、Enum.GetName) は Priority で、勘定科目の操作ログの明細 (BEOperationLog.SetDetailsByEntity) に出ます。</summary>
        Priority = Hojo,
    }
}
