using System;

namespace TORMETO.Controls
{
    /// <summary>
    /// カレンダーの日付をダブルクリックしたときのイベントデータ。
    /// </summary>
    public class CalendarDateDoubleClickEventArgs : EventArgs
    {
        /// <summary>日付</summary>
        public DateTime Date { get; set; }
    }
}
