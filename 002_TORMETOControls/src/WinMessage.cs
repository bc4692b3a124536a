namespace TORMETO.Controls
{
    /// <summary>
    /// ウィンドウメッセージ。
    /// </summary>
    internal enum WinMessage : int
    {
        /// <summary>貼り付け</summary>
        WM_PASTE = 0x0302,
    }
}
