using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ApplicationInfo の補助機能です。</summary>
    public static class ApplicationInfo
    {
        #region プロパティ

        public static string AppId { get; set; }
        public static ApplicationType Type { get; set; }

        #endregion
    }
}
