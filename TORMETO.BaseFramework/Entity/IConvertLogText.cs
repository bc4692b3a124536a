using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// コンバートのログ文字列を作るクラスです。
    /// </summary>
    public interface IConvertLogText
    {
        /// <summary>ログ文字列を取得します。</summary>
        /// <returns>ログ文字列</returns>
        string GetLogText();
    }
}
