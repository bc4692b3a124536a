using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CfPriorityMode の区分です。</summary>
    public enum CfPriorityMode
    {
        Hojo = 0,
        Kmk = 1,
        /// <summary>通常（科目の設定を優先。科目ごとの残高で計算する）</summary>
        Normal = Kmk,
        /// <summary>優先（補助科目の設定を優先。補助ごとの残高で計算する）</summary>
        Priority = Hojo,
    }
}
