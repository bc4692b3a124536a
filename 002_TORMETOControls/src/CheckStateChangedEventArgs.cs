using System;

namespace TORMETO.Controls
{
    /// <summary>
    /// チェック状態が変わったときのイベントデータ（CheckStateChangedEventHandler 用）。
    /// </summary>
    public class CheckStateChangedEventArgs : EventArgs
    {
    }
}
