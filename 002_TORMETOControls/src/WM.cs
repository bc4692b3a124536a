/*
 * Holds Win32 window message numbers as int constants, so a control's message handling can use
 * them directly as switch case labels.
 */
namespace TORMETO.Controls
{
    /// <summary>
    /// ウィンドウメッセージの番号（switch の case に使う定数）。
    /// </summary>
    internal static class WM
    {
        public const int PAINT = 0x000F;
        public const int NCPAINT = 0x0085;
        public const int KEYDOWN = 0x0100;
        public const int MOUSEMOVE = 0x0200;
        public const int CAPTURECHANGED = 0x0215;
        public const int MOUSELEAVE = 0x02A3;
        public const int PASTE = 0x0302;
    }
}
