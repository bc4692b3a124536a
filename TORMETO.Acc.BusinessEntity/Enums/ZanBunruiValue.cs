using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ZanBunruiValue の区分です。</summary>
    public static class ZanBunruiValue
    {
        /// <summary>すべて（科目属性パターンの指定なし）</summary>
        public const int All = 0;
    }
}
