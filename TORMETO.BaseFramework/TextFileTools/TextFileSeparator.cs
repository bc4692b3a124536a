using System;

namespace TORMETO.BaseFramework.TextFileTools
{
    /// <summary>
    /// テキストファイルの区切り文字を表します。
    /// </summary>
    public enum TextFileSeparator
    {
        #region 値

        /// <summary>タブ</summary>
        Tab = 0,

        #endregion
    }
}
