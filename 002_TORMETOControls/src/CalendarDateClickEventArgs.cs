using System;

namespace TORMETO.Controls
{
    /// <summary>
    /// カレンダーの日付をクリックしたときのイベントデータ。
    /// </summary>
    public class CalendarDateClickEventArgs : EventArgs
    {
        /// <summary>日付</summary>
        public DateTime Date { get; set; }
    }
}
