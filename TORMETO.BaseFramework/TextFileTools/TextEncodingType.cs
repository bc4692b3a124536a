using System;

namespace TORMETO.BaseFramework.TextFileTools
{
    /// <summary>
    /// テキストファイルの文字コードを表します。
    /// </summary>
    public enum TextEncodingType
    {
        #region 値

        /// <summary>Shift_JIS (コードページ 932)</summary>
        ShiftJIS = 0,

        /// <summary>Shift_JIS (コードページ 932)</summary>
        SjisClassic = 0,

        #endregion
    }
}
