/*
 * Holds process-wide static settings: the application type and an id that falls back to that
 * type's name when no id has been set.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ApplicationInfo の補助機能です。</summary>
    public static class ApplicationInfo
    {
        #region プロパティ

        /// <summary>製品の ID ("Acc20" など: 未設定なら製品の種類の名前。領域のテーブル作成スクリプト Schema/&lt;AppId&gt;.sql の名前)</summary>
        public static string AppId { get { return s_AppId ?? Type.ToString(); } set { s_AppId = value; } }

        /// <summary>
        /// While null, AppId returns Type.ToString(). Setting AppId to null brings back that
        /// fallback, and Type defaults to the ApplicationType member whose value is 0.
        /// </summary>
        private static string s_AppId;
        public static ApplicationType Type { get; set; }

        #endregion
    }
}
