using System;

namespace TORMETO.Controls
{
    /// <summary>
    /// カレンダーの表示年月が変わったときのイベントデータ。
    /// </summary>
    public class ChangeDisplayEventArgs : EventArgs
    {
        /// <summary>表示年</summary>
        public int Year { get; set; }

        /// <summary>表示月</summary>
        public int Month { get; set; }
    }
}
